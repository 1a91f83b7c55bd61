#pragma warning disable SKEXP0001
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Memory;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel;

public class SemanticTextMemoryEx : ISemanticTextMemoryEx, ISemanticTextMemory
{
    /// <summary>
    /// Used only by the batch save; single saves embed through the inner memory.
    /// </summary>
    private readonly ITextEmbeddingGenerationService _embeddingGenerator;
    private readonly IMemoryStore _storage;
    private readonly ISemanticTextMemory _semanticTextMemory;

    public SemanticTextMemoryEx(IMemoryStore storage, ITextEmbeddingGenerationService embeddingGenerator)
    {
        _embeddingGenerator = embeddingGenerator;
        _storage = storage;
        // The inner instance shares the store and generator, so single-item calls and searches see
        // batch records.
        _semanticTextMemory = new SemanticTextMemory(storage, embeddingGenerator);
    }

    public async Task<IList<string>> SaveInformationAsync(
        string collection,
        IList<string> texts,
        IList<string> ids,
        IList<string>? descriptions = null,
        IList<string>? additionalMetadatas = null,
        Kernel? kernel = null,
        CancellationToken cancellationToken = default)
    {
        int count = texts.Count;
        // descriptions and additionalMetadatas may be null, but when given they must match texts
        // one to one like ids, since all four are read by the same index.
        if (ids.Count != count || (descriptions != null && descriptions.Count != count) || (additionalMetadatas != null && additionalMetadatas.Count != count))
        {
            throw new ArgumentException("All lists must have the same length");
        }

        // Generate all the embeddings in a single batch
        var embeddings = await _embeddingGenerator.GenerateEmbeddingsAsync(texts, kernel, cancellationToken).ConfigureAwait(false);

        // Embeddings are requested before the collection check, so a failing embedding call leaves
        // the store untouched.
        if (!await _storage.DoesCollectionExistAsync(collection, cancellationToken).ConfigureAwait(false))
        {
            await _storage.CreateCollectionAsync(collection, cancellationToken).ConfigureAwait(false);
        }

        var recordIds = new List<string>();
        // Records are upserted one at a time in input order, so embeddings[i] pairs with texts[i]
        // and ids[i]. With empty lists the loop is skipped, and an empty list comes back after the
        // collection is created.
        for (int i = 0; i < count; i++)
        {
            var record = MemoryRecord.LocalRecord(ids[i], texts[i], descriptions?[i], embeddings[i], additionalMetadatas?[i]);
            // The id the store reports for each record is collected, and these ids are what the
            // caller gets back.
            recordIds.Add(await _storage.UpsertAsync(collection, record, cancellationToken).ConfigureAwait(false));
        }

        return recordIds;
    }

    public Task<MemoryQueryResult?> GetAsync(string collection, string key, bool withEmbedding = false, Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.GetAsync(collection, key, withEmbedding, kernel, cancellationToken);
    }

    public Task<IList<string>> GetCollectionsAsync(Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.GetCollectionsAsync(kernel, cancellationToken);
    }

    public Task RemoveAsync(string collection, string key, Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.RemoveAsync(collection, key, kernel, cancellationToken);
    }

    public Task<string> SaveInformationAsync(string collection, string text, string id, string? description = null, string? additionalMetadata = null, Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.SaveInformationAsync(collection, text, id, description, additionalMetadata, kernel, cancellationToken);
    }

    public Task<string> SaveReferenceAsync(string collection, string text, string externalId, string externalSourceName, string? description = null, string? additionalMetadata = null, Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.SaveReferenceAsync(collection, text, externalId, externalSourceName, description, additionalMetadata, kernel, cancellationToken);
    }

    public IAsyncEnumerable<MemoryQueryResult> SearchAsync(string collection, string query, int limit = 1, double minRelevanceScore = 0.7, bool withEmbeddings = false, Kernel? kernel = null, CancellationToken cancellationToken = default)
    {
        return _semanticTextMemory.SearchAsync(collection, query, limit, minRelevanceScore, withEmbeddings, kernel, cancellationToken);
    }
}
