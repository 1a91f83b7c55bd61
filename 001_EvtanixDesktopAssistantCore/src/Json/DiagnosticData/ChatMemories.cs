/*
 * Holds one search query and the text results found for it, starting empty.
 */
namespace Evtanix.DesktopAssistant.Core.Json.DiagnosticData;

public class ChatMemories(string SearchQuery)
{
	public string SearchQuery { get; set; } = SearchQuery;

	public ICollection<string> Results { get; set; } = [];
}
