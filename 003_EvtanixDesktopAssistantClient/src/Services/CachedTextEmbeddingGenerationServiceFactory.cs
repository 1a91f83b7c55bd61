/*
 * Creates a caching embedding service around the kernel service registered under the EnumMember
 * value of InternalLanguageModel.SmallEmbeddingModel1.
 */
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Client.Services;

public class CachedTextEmbeddingGenerationServiceFactory
{
	private readonly Kernel _semanticKernel;

	public CachedTextEmbeddingGenerationServiceFactory(Kernel SemanticKernel)
	{
		_semanticKernel = SemanticKernel;
	}

	public ITextEmbeddingGenerationService Create()
	{
		// Throws when no service is registered under that key; each Create call builds a new
		// wrapper with its own cache.
		var service = _semanticKernel
			.GetRequiredService<ITextEmbeddingGenerationService>(InternalLanguageModel.SmallEmbeddingModel1.AsString(EnumFormat.EnumMemberValue));

		return new CachedTextEmbeddingGenerationService(service);
	}
}
