#pragma warning disable SKEXP0001
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Memory;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel;

/// <summary>
/// A semantic memory that can also save many texts at once, embedding them in a single batch.
/// </summary>
public interface ISemanticTextMemoryEx : ISemanticTextMemory
{
    /// <summary>
    /// Saves the texts under their ids; all lists must have the same length. Returns the record ids.
    /// </summary>
    Task<IList<string>> SaveInformationAsync(
        string collection,
        IList<string> texts,
        IList<string> ids,
        IList<string>? descriptions = null,
        IList<string>? additionalMetadatas = null,
        Kernel? kernel = null,
        CancellationToken cancellationToken = default);
}
