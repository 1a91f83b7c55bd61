#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.Services
{
	/// <summary>
	/// Rebuilds readable excerpts from selected zero-based line indexes of a file.
	/// </summary>
	public static class SnippetBuilder
	{
		/// <summary>
		/// Build a snippet of text from the lines of a file, with gaps filled with ellipsis.
		/// </summary>
		/// <param name="FileContent">The content of the file to build the snippet from.</param>
		/// <param name="LinesIndexes">The lines to include in the snippet.</param>
		/// <param name="IncludeHunks">Whether to include hunk markers between lines that have gaps between them.</param>
		/// <returns>A snippet of text from the file.</returns>
		public static string? Build(string FileContent, IEnumerable<int> LinesIndexes, bool IncludeHunks, int FillGaps = 0, int TruncateLines = 0)
		{
			// TruncateLines is passed to ToLines before the line indexes are applied.
			return Build(FileContent.ToLines(TruncateLines), LinesIndexes, IncludeHunks, FillGaps);

		}

		/// <summary>
		/// Build a snippet of text from the lines of a file, with gaps filled with ellipsis.
		/// </summary>
		/// <param name="FileContent">The content of the file to build the snippet from.</param>
		/// <param name="LinesIndexes">The lines to include in the snippet.</param>
		/// <param name="IncludeHunks">Whether to include hunk markers between lines that have gaps between them.</param>
		/// <returns>A snippet of text from the file.</returns>
		public static string? Build(IEnumerable<string> FileContent, IEnumerable<int> LinesIndexes, bool IncludeHunks, int FillGaps = 0)
		{
			var l_StringBuilder = new StringBuilder();

			string[] l_AllLines = FileContent.ToArray();
			// Starting at -1 means a first index above 0 also gets an ellipsis to show leading
			// lines were omitted.
			int l_LastIndex = -1;
			foreach (var l_NewIndex in SnippetBuilder.FillGaps(LinesIndexes, FillGaps))
			{
				// Indexes are expected ascending and within the file; each jump of more than one
				// line writes "…", and the hunk marker shows the one-based line number.
				if (l_NewIndex - l_LastIndex > 1)
				{
					l_StringBuilder.AppendLine("…");
					if (IncludeHunks)
						l_StringBuilder.AppendLine($"@@ ln: {l_NewIndex + 1} @@");
				}
				l_StringBuilder.AppendLine(l_AllLines[l_NewIndex]);
				l_LastIndex = l_NewIndex;
			}

			return l_StringBuilder.ToString();
		}

		/// <summary>
		/// Fill the gaps between line indexes with the missing lines until a certain number of lines have been added.
		/// </summary>
		private static IEnumerable<int> FillGaps(IEnumerable<int> LinesIndexes, int MaxGap)
		{
			// A MaxGap of zero or less leaves the selection unchanged.
			if (MaxGap <= 0)
				return LinesIndexes;

			int[] l_oldLines = LinesIndexes.ToArray();
			List<int> l_newLines = new List<int>();
			int l_prevLine = -1;
			foreach (int l_currentLine in l_oldLines)
			{
				int l_difference = l_currentLine - l_prevLine;
				// Only gaps of at most MaxGap are filled: with MaxGap 3, indexes 2 and 5 become
				// 2,3,4,5, while 2 and 9 stay apart.
				if (l_difference > 1 && l_difference <= MaxGap)
				{
					for (int j = 1; j < l_difference; j++)
					{
						l_newLines.Add(l_prevLine + j);
					}
				}
				l_newLines.Add(l_currentLine);
				l_prevLine = l_currentLine;
			}
			return l_newLines;
		}

	}
}
