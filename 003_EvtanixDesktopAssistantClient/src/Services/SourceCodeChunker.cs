/*
 * Splits source text into chunks sized for a character budget by cutting along indentation
 * structure. Each public entry point turns the input into lines, measures the indent width and
 * builds a root Chunk over the whole document. Each Chunk builds its entire subtree in its
 * constructor: it picks cut spots at its own indent level and gives each piece to a child that
 * looks one level deeper. The leaves are returned in document order, either as joined text or as
 * sorted line indexes that also carry a few shallower lines from around enclosing blocks.
 */
using Evtanix.DesktopAssistant.Client.Helpers;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services
{
	public class SourceCodeChunker
	{
		private const int DEFAULT_INDENT_SIZE = 4;
		private const int DEFAULT_MIN_LINES_PER_CHUNK = 6;
		/// <summary>
		/// Counts line characters only, without line breaks; a chunk at or above this size is split
		/// further.
		/// </summary>
		private const int DEFAULT_MAX_CHARS_PER_CHUNK = 4000;

		public static IEnumerable<string> SplitChunks(
			string Text,
			int MinLinesPerChunk = DEFAULT_MIN_LINES_PER_CHUNK,
			int MaxCharsPerChunk = DEFAULT_MAX_CHARS_PER_CHUNK,
			int TruncateLines = 0)
		{
			return SplitChunks(
				Text.ToLines(TruncateLines),
				MinLinesPerChunk,
				MaxCharsPerChunk);
		}
		public static IEnumerable<string> SplitChunks(
			IEnumerable<string> Lines,
			int MinLinesPerChunk = DEFAULT_MIN_LINES_PER_CHUNK,
			int MaxCharsPerChunk = DEFAULT_MAX_CHARS_PER_CHUNK)
		{
			var IndentSize = DetectIndentSize(Lines);
			// MinIndent 0 makes the first cuts at top-level lines, and int.MaxValue makes the
			// constructor measure the deepest indent level of the document itself.
			var Chunker = new Chunk(
				Lines.ToArray(),
				IndentSize,
				Start: 0,
				End: Lines.Count(),
				MinLinesPerChunk,
				MaxCharsPerChunk,
				MinIndent: 0,
				int.MaxValue);

			// Leaves cover adjacent ranges from 0 to the line count, so joining their texts with
			// Environment.NewLine rebuilds the input lines.
			return Chunker.GetChunks().Select(Chunk => Chunk.Text);
		}
		public static IEnumerable<IEnumerable<int>> SplitLineChunks(
			string Text,
			int MinLinesPerChunk = DEFAULT_MIN_LINES_PER_CHUNK,
			int MaxCharsPerChunk = DEFAULT_MAX_CHARS_PER_CHUNK,
			int TruncateLines = 0)
		{
			return SplitLineChunks(
				Text.ToLines(TruncateLines),
				MinLinesPerChunk,
				MaxCharsPerChunk);
		}
		public static IEnumerable<IEnumerable<int>> SplitLineChunks(
			IEnumerable<string> Lines,
			int MinLinesPerChunk = DEFAULT_MIN_LINES_PER_CHUNK,
			int MaxCharsPerChunk = DEFAULT_MAX_CHARS_PER_CHUNK)
		{
			var IndentSize = DetectIndentSize(Lines);
			var Chunker = new Chunk(
				Lines.ToArray(),
				IndentSize,
				Start: 0,
				End: Lines.Count(),
				MinLinesPerChunk,
				MaxCharsPerChunk,
				MinIndent: 0,
				int.MaxValue);

			// Each leaf gives its range without leading and trailing blank lines, plus context
			// lines inherited from its ancestors, sorted and without duplicates, so some indexes
			// can lie outside the leaf's own range.
			return Chunker.GetChunks().Select(Chunk => Chunk.ContextualizedLineIndexes);
		}

		/// <summary>
		/// Takes the most frequent positive step between the leading-space counts of consecutive
		/// non-blank lines; ties go to the step seen first. Example: indents 0, 4, 8, 4, 6 give
		/// steps 4, 4, 2 and a result of 4. Tabs are not counted, so tab-indented code falls back
		/// to 4, and the result is always positive.
		/// </summary>
		private static int DetectIndentSize(IEnumerable<string> lines)
		{
			// Extract indentation levels (in spaces) of non-empty lines
			var indentLevels = new List<int>();

			foreach (var line in lines.Where(x => !string.IsNullOrWhiteSpace(x)))
			{
				int spaces = 0;
				foreach (var c in line)
				{
					if (c == ' ') spaces++;
					else break; // stop at first non-space
				}
				indentLevels.Add(spaces);
			}

			// Find deltas between consecutive indentation levels
			var deltas = new List<int>();
			for (int i = 1; i < indentLevels.Count; i++)
			{
				int delta = indentLevels[i] - indentLevels[i - 1];
				if (delta > 0) // Only consider deeper indentation
					deltas.Add(delta);
			}

			// If no deltas found, fallback to default
			if (deltas.Count == 0)
				return DEFAULT_INDENT_SIZE; // default fallback

			// Find most common delta (likely actual indent size)
			var commonIndent = deltas
				.GroupBy(x => x)
				.OrderByDescending(g => g.Count())
				.First()
				.Key;

			return commonIndent;
		}


		/// <summary>
		/// Leading spaces count one column and tabs count IndentSize columns, and the total is
		/// integer-divided into a level, so with IndentSize 4 a tab plus two spaces gives 6 / 4 =
		/// 1. IndentSize must be non-zero, and an empty line is level 0.
		/// </summary>
		public static int GetLineIndent(string Line, int IndentSize)
		{
			var Indent = 0;

			foreach (var C in Line)
			{
				if (C == ' ')
				{
					Indent += 1;
				}
				else if (C == '\t')
				{
					Indent += IndentSize;
				}
				else
				{
					break;
				}
			}

			return Indent / IndentSize;
		}

		/// <summary>
		/// A node over lines [Start, End) of a shared document array; leaf nodes are the output
		/// chunks, and inner nodes only hold their children.
		/// </summary>
		private class Chunk
		{
			private readonly string[] _document;
			private readonly int _indentSize;
			private readonly int _minLinesPerChunk;
			private readonly int _maxCharsPerChunk;
			/// <summary>
			/// The indent level this node cuts at; each child gets one more.
			/// </summary>
			private readonly int _minIndent;
			private readonly SortedSet<int> _contextLineIndexes = new();
			/// <summary>
			/// This node's received context plus shallower lines near its own edges, given to each
			/// child as that child's context.
			/// </summary>
			private readonly IEnumerable<int> _enrichContextLineIndexes;
			/// <summary>
			/// The deepest level, found by the root and passed down unchanged; splitting stops once
			/// _minIndent passes it.
			/// </summary>
			private readonly int _maxIndent;
			private readonly IList<Chunk> _children;

			public int Start { get; set; }
			public int End { get; set; }

			public int LineCount => End - Start;
			public IEnumerable<string> Lines => _document.Skip(Start).Take(LineCount);
			public IEnumerable<int> LinesIndexes => Enumerable.Range(Start, LineCount);
			/// <summary>
			/// Skips blanks from the front, reverses, skips again and reverses back; an all-blank
			/// range gives nothing.
			/// </summary>
			public IEnumerable<int> TrimedLinesIndexes => LinesIndexes
				.SkipWhile(x => string.IsNullOrWhiteSpace(_document[x]))
				.Reverse()
				.SkipWhile(x => string.IsNullOrWhiteSpace(_document[x]))
				.Reverse();
			public IEnumerable<int> ContextualizedLineIndexes => TrimedLinesIndexes
				.Concat(_contextLineIndexes)
				.Distinct()
				.OrderBy(x => x);
			public string Text => string.Join(Environment.NewLine, Lines);
			public int CharCount => Lines.Aggregate(0, (length, line) => length + line.Length);
			public Chunk(
				string[] Document,
				int IndentSize,
				int Start,
				int End,
				int MinLinesPerChunk,
				int MaxCharsPerChunk,
				int MinIndent = 0,
				int MaxIndent = int.MaxValue,
				IEnumerable<int>? ContextLines = null)
			{
				_document = Document;
				_indentSize = IndentSize;
				this.Start = Start;
				this.End = End;
				_minLinesPerChunk = MinLinesPerChunk;
				_maxCharsPerChunk = MaxCharsPerChunk;
				_minIndent = MinIndent;
				// Only the root passes int.MaxValue, so only the root scans its lines here.
				_maxIndent = MaxIndent == int.MaxValue ? GetMaxIndent(Lines) : MaxIndent;
				if (ContextLines != null)
				{
					_contextLineIndexes.UnionWith(ContextLines);
				}
				// The enriched context must exist before Split runs, because Split hands it to the
				// children; Split runs here, so the whole tree is built during construction.
				_enrichContextLineIndexes = GetEnrichedContextLines();

				_children = Split();
			}

			/// <summary>
			/// Walks the tree depth first and yields only leaves; the children are in ascending
			/// line order.
			/// </summary>
			public IEnumerable<Chunk> GetChunks()
			{
				if (_children.Count == 0)
				{
					yield return this;
				}
				else
				{
					foreach (var Child in _children)
					{
						foreach (var Chunk in Child.GetChunks())
						{
							yield return Chunk;
						}
					}
				}
			}

			/// <summary>
			/// Adds up to three lines one level shallower than _minIndent from each edge. At the
			/// start it skips blank lines and lines shallower than that level, then keeps part of
			/// the run that follows at that level or lower. At the end it scans backwards over the
			/// run at exactly that level. For the root the level is -1, so nothing is added.
			/// </summary>
			private IEnumerable<int> GetEnrichedContextLines()
			{
				var ContextLineIndexes = new SortedSet<int>(_contextLineIndexes);
				var OneIndentLessLineIndexesStart = LinesIndexes
					.SkipWhile(x => string.IsNullOrWhiteSpace(_document[x]) ||
						GetLineIndent(_document[x], _indentSize) < _minIndent - 1);
				OneIndentLessLineIndexesStart = OneIndentLessLineIndexesStart
					.TakeWhile(x => GetLineIndent(_document[x], _indentSize) <= _minIndent - 1)
					.TakeLast(3);
				ContextLineIndexes.UnionWith(OneIndentLessLineIndexesStart);

				var OneIndentLessLineIndexesEnd = LinesIndexes
					.Reverse()
					.SkipWhile(x => string.IsNullOrWhiteSpace(_document[x]) ||
					GetLineIndent(_document[x], _indentSize) < _minIndent - 1);
				OneIndentLessLineIndexesEnd = OneIndentLessLineIndexesEnd
					.TakeWhile(x => GetLineIndent(_document[x], _indentSize) == _minIndent - 1)
					.TakeLast(3);

				ContextLineIndexes.UnionWith(OneIndentLessLineIndexesEnd);

				return ContextLineIndexes;
			}

			private int GetMaxIndent(IEnumerable<string> lines)
			{
				var MaxIndent = 0;
				foreach (var Line in lines)
				{
					var LineIndent = GetLineIndent(Line, _indentSize);
					if (LineIndent > MaxIndent)
					{
						MaxIndent = LineIndent;
					}
				}
				return MaxIndent;
			}

			/// <summary>
			/// Returns no children, making this node a leaf, when it is under the budget or its
			/// indent levels are used up. A cut is taken only when the piece since the last
			/// accepted cut has at least _minLinesPerChunk lines, and the last piece runs to End.
			/// Example: Start 0, End 40, minimum 6, cuts 3, 10 and 30 give [0,10), [10,30) and
			/// [30,40). With no accepted cut, one child covers the same range one level deeper.
			/// </summary>
			public List<Chunk> Split()
			{
				var Result = new List<Chunk>();

				if (_minIndent > _maxIndent)
				{
					return Result;
				}

				if (CharCount < _maxCharsPerChunk)
				{
					// this chunk is too short to be splitted
					return Result;
				}
				var CutSpots = FindCutSpots(_minIndent);

				var ChunkStart = Start;
				foreach (var CutSpot in CutSpots)
				{
					var ChunkEnd = CutSpot;

					if (ChunkEnd - ChunkStart >= _minLinesPerChunk)
					{
						Result.Add(new Chunk(
							_document,
							_indentSize,
							ChunkStart,
							ChunkEnd,
							_minLinesPerChunk,
							_maxCharsPerChunk,
							MinIndent: _minIndent + 1,
							MaxIndent: _maxIndent,
							_enrichContextLineIndexes));
						ChunkStart = ChunkEnd;
					}
				}

				Result.Add(new Chunk(
					_document,
					_indentSize,
					ChunkStart,
					End,
					_minLinesPerChunk,
					_maxCharsPerChunk,
					MinIndent: _minIndent + 1,
					MaxIndent: _maxIndent,
					_enrichContextLineIndexes));
				return Result;
			}

			/// <summary>
			/// Tries blank-line cuts, then low-indent cuts, then character slices, and keeps the
			/// first method that yields anything; each sequence is lazy, so Count() runs the
			/// search.
			/// </summary>
			private IEnumerable<int> FindCutSpots(int Indent)
			{
				var CutSpots = FindCutSpotsOnBlankLines(Indent);
				if (CutSpots.Count() == 0)
				{
					CutSpots = FindCutSpotsOnLowIndentLines(Indent);
				}
				if (CutSpots.Count() == 0)
				{
					CutSpots = FindCutArbitraryCutSpots();
				}

				return CutSpots;
			}

			/// <summary>
			/// Yields the first index of a run of blank lines when the non-blank line before or
			/// after that run sits exactly at Indent, so the blank run opens the next piece.
			/// Example: blanks at 10 and 11 with a level-Indent line at 12 yield 10.
			/// </summary>
			private IEnumerable<int> FindCutSpotsOnBlankLines(int Indent)
			{
				var LastLine = "";
				var BlankLinesCount = 0;
				for (int i = Start; i < End; i++)
				{
					var Line = _document[i];
					if (string.IsNullOrWhiteSpace(Line))
					{
						BlankLinesCount += 1;
					}
					else
					{
						if (BlankLinesCount > 0)
						{
							var LastLineIndent = GetLineIndent(LastLine, _indentSize);
							var LineIdent = GetLineIndent(Line, _indentSize);

							if (LastLineIndent == Indent || LineIdent == Indent)
							{
								yield return i - BlankLinesCount;
							}
						}

						LastLine = Line;
						BlankLinesCount = 0;
					}
				}
			}

			private IEnumerable<int> FindCutSpotsOnLowIndentLines(int Indent)
			{
				var BlankLinesCount = 0;
				for (int i = Start; i < End; i++)
				{
					var LineIdent = GetLineIndent(_document[i], _indentSize);
					if (LineIdent <= Indent)
					{
						BlankLinesCount += 1;
					}
					else
					{
						if (BlankLinesCount > 0)
						{
							var CutSpot = i - BlankLinesCount / 2;
							yield return CutSpot;
						}
						BlankLinesCount = 0;
					}
				}
			}

			/// <summary>
			/// Aims for CharCount divided by half the budget slices, with at least two. Example:
			/// 9000 characters and a budget of 4000 give 4 slices of 2250; the line whose length
			/// brings the running total to 2250 becomes a cut, and the count restarts.
			/// </summary>
			private IEnumerable<int> FindCutArbitraryCutSpots()
			{
				var SlicesCount = CharCount / (_maxCharsPerChunk / 2);
				if (SlicesCount < 2)
				{
					SlicesCount = 2;
				}
				var ChunkSize = CharCount / SlicesCount;

				int AccumulatedCharCount = 0;
				for (int i = Start; i < End; i++)
				{
					var LineLength = _document[i].Length;
					AccumulatedCharCount += LineLength;

					if (AccumulatedCharCount >= ChunkSize)
					{
						yield return i;
						AccumulatedCharCount = 0;
					}
				}
			}
		}
	}
}
