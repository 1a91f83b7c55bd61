using System.Text.RegularExpressions;

namespace Evtanix.DesktopAssistant.Core.Helpers;

public static class MarkdownHelper
{
	/// <summary>
	/// Plain text of a Markdown text: links and images keep their text, markers are dropped.
	/// </summary>
	public static string RemoveFormatting(string Markdown)
	{
		var text = Regex.Replace(Markdown ?? "", @"^```.*$", "", RegexOptions.Multiline);
		text = Regex.Replace(text, @"!?\[([^\]]*)\]\([^)]*\)", "$1");
		text = Regex.Replace(text, @"^\s{0,3}(#{1,6}|>|[-*+]|\d+\.)\s+", "", RegexOptions.Multiline);
		return Regex.Replace(text, @"(\*\*|__|\*|_|~~|`)", "");
	}

	public static string CodeBlock(string Code, string Language = "") => $"```{Language}\n{Code}\n```";
}
