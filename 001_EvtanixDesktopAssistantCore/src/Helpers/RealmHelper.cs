using System.Text.RegularExpressions;

namespace Evtanix.DesktopAssistant.Core.Helpers;

public static class RealmHelper
{
	public static bool IsValidObjectId(string Text) => MongoDB.Bson.ObjectId.TryParse(Text, out _);

	/// <summary>
	/// Keeps the words of a full-text query, separated by single spaces; a leading '-' excludes a
	/// word, and such words are dropped when OnlyIncluded is set.
	/// </summary>
	public static string SanitizeFullTextSearchQuery(string Query, bool OnlyIncluded)
	{
		var words = Regex.Matches(Query ?? "", @"-?[\p{L}\p{N}_]+").Select(m => m.Value)
			.Where(w => !OnlyIncluded || !w.StartsWith('-'));
		return string.Join(' ', words);
	}
}
