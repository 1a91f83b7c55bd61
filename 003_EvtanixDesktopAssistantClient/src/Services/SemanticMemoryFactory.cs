/*
 * Builds an ISemanticTextMemory that combines the injected memory store and embedding service. It
 * uses the HttpClient taken from the injected kernel's services, and GetRequiredService throws
 * when the kernel has none registered. Each Create call returns a new memory object over the same
 * store.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Memory;
using NLog;
using System.Net.Http;

namespace Evtanix.DesktopAssistant.Client.Services;

public class SemanticMemoryFactory
{
	private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.SemanticMemoryFactory");

	private readonly IMemoryStore _memoryStore;
	private readonly ITextEmbeddingGenerationService _textEmbeddingGenerationService;
	private readonly Kernel _kernel;

	public SemanticMemoryFactory(
		IMemoryStore MemoryStore, ITextEmbeddingGenerationService TextEmbeddingGenerationService, Kernel Kernel)
	{
		_memoryStore = MemoryStore;
		_textEmbeddingGenerationService = TextEmbeddingGenerationService;
		_kernel = Kernel;
	}

	/// <summary>
	/// A new memory object is built on every call; any data is shared only through the injected
	/// store.
	/// </summary>
	public ISemanticTextMemory Create()
	{
		var l_Message = "initializing Semantic Memory"; AnotarLogger.Info("" + l_Message);

		return new MemoryBuilder()
			.WithHttpClient(_kernel.Services.GetRequiredService<HttpClient>())
			.WithMemoryStore(_memoryStore)
			.WithTextEmbeddingGeneration(_textEmbeddingGenerationService)
			.Build();
	}
}
