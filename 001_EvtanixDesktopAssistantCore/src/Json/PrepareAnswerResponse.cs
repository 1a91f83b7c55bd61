/*
 * Holds public fields whose strings and list start empty rather than null, so fields absent from
 * JSON do not end up null.
 */
using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Core.Json;

public class PrepareAnswerResponse
{
	public bool ConversationPaused;

	public string ConversationLanguage = string.Empty;

	public string SemanticSearchQuery = string.Empty;

	public List<string> FullTextSearchQuery = [];

	public string NextSpeaker = string.Empty;
}
