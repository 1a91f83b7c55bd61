/*
 * Holds one search query and the document results found for it, starting empty.
 */
namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class DocumentMemories(string SearchQuery)
{
    public string SearchQuery { get; set; } = SearchQuery;

    public ICollection<DocumentMemory> Results { get; set; } = [];
}

/// <summary>
/// Pairs result text with an optional description that defaults to null.
/// </summary>
public class DocumentMemory(string Text, string? Description = null)
{
    public string? Description { get; set; } = Description;

    public string Text { get; set; } = Text;
}
