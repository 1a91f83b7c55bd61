/*
 * Wraps another embedding service with a private in-memory cache keyed by input text, so only
 * texts without a cached embedding reach the inner service. Each stored embedding expires ten
 * minutes after it is set.
 */
using NLog;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Services;

namespace Evtanix.DesktopAssistant.Client.Services;

public class CachedTextEmbeddingGenerationService : ITextEmbeddingGenerationService
{
	private readonly ITextEmbeddingGenerationService _textEmbeddingGeneration;
	private readonly MemoryCache _cache = new(new MemoryCacheOptions());

	private static readonly Logger AnotarLogger = LogManager.GetCurrentClassLogger();

	public CachedTextEmbeddingGenerationService(ITextEmbeddingGenerationService TextEmbeddingGeneration)
	{
		_textEmbeddingGeneration = TextEmbeddingGeneration;
	}

	public IReadOnlyDictionary<string, object?> Attributes => _textEmbeddingGeneration.Attributes;

	public async Task<IList<ReadOnlyMemory<float>>> GenerateEmbeddingsAsync(IList<string> data, Kernel? kernel = null, CancellationToken cancellationToken = default)
	{
		// Cache membership is checked once, before generating, so a text repeated in data lands in
		// notInCache each time and is sent more than once.
		var notInCache = data.Where(d => !_cache.TryGetValue(d, out _)).ToList();

		var methodMessage = $"using embeddings from cache for {data.Count - notInCache.Count} items";
		AnotarLogger.Debug(methodMessage);

		if (notInCache.Count > 0)
		{
			var embeddings = await _textEmbeddingGeneration.GenerateEmbeddingsAsync(notInCache, kernel, cancellationToken);

			// Texts and embeddings are paired by position, which relies on the inner service
			// keeping input order; texts left without a pair are not cached.
			foreach (var (first, second) in notInCache.Zip(embeddings, (first, second) => (first, second)))
			{
				_cache.Set(first, second, TimeSpan.FromMinutes(10));
			}
		}

		// The result follows data's order and length, and every item, old or new, is read back
		// from the cache.
		return data.Select(d => _cache.Get<ReadOnlyMemory<float>>(d)).ToList();
	}
}
