using System.Text.RegularExpressions;

namespace Evtanix.DesktopAssistant.Core.ExtensionMethods;

public static class StringExtensions
{
	public static string Enclose(this string Text, char Quote) => $"{Quote}{Text}{Quote}";

	public static string RemoveIfStartWith(this string Text, string Prefix) => Text.StartsWith(Prefix) ? Text[Prefix.Length..] : Text;

	public static string RemoveIfEndWith(this string Text, string Suffix) => Text.EndsWith(Suffix) ? Text[..^Suffix.Length] : Text;

	public static string FirstLine(this string Text) => Text.Split('\n')[0].TrimEnd('\r');

	public static bool IsUrl(this string Text) => Uri.TryCreate(Text, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

	/// <summary>
	/// The lines of a text, each cut to Truncate characters when Truncate is positive.
	/// </summary>
	public static string[] ToLines(this string Text, int Truncate = 0)
		=> Text.Split('\n').Select(l => l.TrimEnd('\r')).Select(l => Truncate > 0 && l.Length > Truncate ? l[..Truncate] : l).ToArray();

	/// <summary>
	/// The parts of a text around the first SnippetCount occurrences of the keywords, each with
	/// ContextOffset characters on both sides; cut ends are marked with TruncationSuffix. Without
	/// any occurrence, the start of the text.
	/// </summary>
	public static string ToSnippet(this string Text, IEnumerable<string> Keywords, int ContextOffset = 50, int SnippetCount = 1, string TruncationSuffix = "…")
	{
		var pattern = string.Join('|', Keywords.Where(k => k.Length > 0).Select(Regex.Escape));
		var matches = pattern.Length == 0 ? [] : Regex.Matches(Text, pattern, RegexOptions.IgnoreCase).Take(SnippetCount).ToList();
		var ranges = matches.Count == 0
			? [(0, (int)Math.Min(Text.Length, 2L * ContextOffset))]
			: matches.Select(m => ((int)Math.Max(0, (long)m.Index - ContextOffset), (int)Math.Min(Text.Length, (long)m.Index + m.Length + ContextOffset))).ToList();
		var parts = new List<(int Start, int End)>();
		foreach (var range in ranges)
		{
			if (parts.Count > 0 && range.Item1 <= parts[^1].End) parts[^1] = (parts[^1].Start, Math.Max(parts[^1].End, range.Item2));
			else parts.Add(range);
		}
		var snippet = string.Join(TruncationSuffix, parts.Select(p => Text[p.Start..p.End]));
		return (parts[0].Start > 0 ? TruncationSuffix : "") + snippet + (parts[^1].End < Text.Length ? TruncationSuffix : "");
	}
}
