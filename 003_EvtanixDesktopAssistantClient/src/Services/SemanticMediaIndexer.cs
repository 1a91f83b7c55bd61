/*
 * Turns a media item's text into embedded chunks saved to a persistent memory collection on disk.
 * CreateMemoryCollectionAsync chunks source code by line ranges, markdown by markdown-aware
 * paragraphs with front matter read through ParseFrontMatter, and other text by plain paragraphs,
 * then appends chunks from any summaries that differ from the transcription. It embeds the chunks
 * in batches through the injected embedding service, stores them with ids, a shared media
 * description and, for code, JSON of MemoryMetadata, and saves the store once all batches are
 * done.
 */
using EnumsNET;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Text;
using Evtanix.DesktopAssistant.Client.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

#nullable enable

namespace Evtanix.DesktopAssistant.Client.Services;

public class SemanticMediaIndexer
{
	private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.SemanticMediaIndexer");

	/// <summary>
	/// Token limits for TextChunker: lines up to 45 tokens, paragraphs up to 150, with 30 tokens
	/// repeated between neighbouring paragraphs.
	/// </summary>
	private const int MAX_TOKENS_PER_LINE = 45;
	private const int MAX_TOKENS_PER_PARAGRAPH = 150;
	private const int OVERLAP_TOKENS = 30;
	/// <summary>
	/// Chunks per SaveInformationAsync call, so 250 chunks go out as batches of 100, 100 and 50.
	/// </summary>
	private const int EMBEDDING_BATCH_SIZE = 100;

	private readonly ITextEmbeddingGenerationService _textEmbeddingGenerator;

	public SemanticMediaIndexer(ITextEmbeddingGenerationService TextEmbeddingGenerator)
	{
		var l_Message = "initializing semantic document indexer"; AnotarLogger.Info("" + l_Message);

		_textEmbeddingGenerator = TextEmbeddingGenerator;
	}

	/// <summary>
	/// The collection is named after MemoryCollectionFilePath's file name without extension and
	/// stored in its folder; Progress goes from 0 to 1 as batches finish.
	/// </summary>
	public async Task CreateMemoryCollectionAsync(Media Media, string MemoryCollectionFilePath, IProgress<float>? Progress = null)
	{
		// The extension check ignores case, so "Notes.MD" is treated as markdown.
		var l_medaExtension = Path.GetExtension(Media.Name).ToLower();
		var l_ismarkdown = l_medaExtension == ".md" || l_medaExtension == ".markdown";
		Progress?.Report(0f);

		// Split the document's text into chunks along with metadata for the filenames and line indexes
		string? l_CollectionFolderPath = Path.GetDirectoryName(MemoryCollectionFilePath);
		string l_CollectionName = Path.GetFileNameWithoutExtension(MemoryCollectionFilePath);
		var l_Message = $"creating memory collection for media: collectionName='{l_CollectionName}', media='{Media.Name}'" +
			$", mediaTranscriptionLength='{Media.Transcription.Length}', isMarkdown='{l_ismarkdown}'"; AnotarLogger.Debug("" + l_Message);

		List<string> l_Chunks;

		List<string>? l_Descriptions = null;

		string? l_Title = "";
		string? l_date = "";
		string? l_url = "";
		if (Media.Type == MediaType.Code)
		{
			// For code, each chunk is a set of line indexes; its text is the file name header plus
			// those lines, and its description is JSON of the media hash and the same indexes, in
			// step with the chunk list.
			var l_Lines = Media.Transcription.ToLines(1000).ToList();
			var l_Splits = SourceCodeChunker.SplitLineChunks(l_Lines, MinLinesPerChunk: 6, MaxCharsPerChunk: 4000);
			l_Chunks = l_Splits.Select(chunk => "File: " + Media.Name + "\n" + SnippetBuilder.Build(l_Lines, chunk, false)).ToList();
			l_Descriptions = l_Splits.Select(chunk => JsonHelper.Serialize(new MemoryMetadata(Media.Hash, chunk))).ToList();
		}
		else if (l_ismarkdown)
		{
			var l_Lines = TextChunker.SplitMarkDownLines(Media.Transcription, MAX_TOKENS_PER_LINE);
			l_Chunks = TextChunker.SplitMarkdownParagraphs(l_Lines, MAX_TOKENS_PER_PARAGRAPH, overlapTokens: OVERLAP_TOKENS);
			// Front matter is read only for markdown; for other media the title, date and URL stay
			// empty.
			ParseFrontMatter(Media.Transcription, out l_Title, out l_date, out l_url);
		}
		else
		{
			var l_Lines = TextChunker.SplitPlainTextLines(Media.Transcription, MAX_TOKENS_PER_LINE);
			l_Chunks = TextChunker.SplitPlainTextParagraphs(l_Lines, MAX_TOKENS_PER_PARAGRAPH, overlapTokens: OVERLAP_TOKENS);
		}
		// Summaries equal to the transcription are skipped so the same text is not embedded twice.
		foreach (var summary in Media.Summaries.Where(x => x != Media.Transcription))
		{
			var l_summarylines = TextChunker.SplitPlainTextLines(summary, MAX_TOKENS_PER_LINE);
			l_Chunks.AddRange(TextChunker.SplitPlainTextParagraphs(l_summarylines, MAX_TOKENS_PER_PARAGRAPH, overlapTokens: OVERLAP_TOKENS));
		}


		// Memory store that we can serialize or save to disk

		using var l_MemoryStore = new PersistantMemoryStore(l_CollectionFolderPath, readonlyMode: false);

		var l_SemanticMemory = new SemanticTextMemoryEx(l_MemoryStore, _textEmbeddingGenerator);

		// Embed and store each paragraph chunk's embedding
		for (int batchStart = 0; batchStart < l_Chunks.Count; batchStart += EMBEDDING_BATCH_SIZE)
		{
			// The last batch is shorter: with 250 chunks and start 200 this gives min(100, 50) =
			// 50.
			var l_NumEmbeddingsInBatch = Math.Min(EMBEDDING_BATCH_SIZE, l_Chunks.Count - batchStart);
			var l_BatchTexts = l_Chunks.Skip(batchStart).Take(l_NumEmbeddingsInBatch).ToList();
			var l_BatchDescriptions = l_Descriptions?.Skip(batchStart).Take(l_NumEmbeddingsInBatch).ToList();
			// Ids continue across batches ("name-0" to "name-249" for 250 chunks), so each chunk's
			// id is its position in the full chunk list.
			var l_IdFor = l_BatchTexts.Select((_, i) => $"{l_CollectionName}-{batchStart + i}").ToList();
			// Every chunk gets the same description: the front-matter title if present, else the
			// media name, plus the type and any date and URL.
			var l_CounterpartMediaDescriptions = string.IsNullOrWhiteSpace(l_Title) ? Media.Name : l_Title;
			var l_DescriptionForSummariesChunks = $"Media: Name='{l_CounterpartMediaDescriptions}', Type='{Media.Type.AsString()}'";
			if (!string.IsNullOrWhiteSpace(l_date)) l_DescriptionForSummariesChunks += $", Date='{l_date}'";
			if (!string.IsNullOrWhiteSpace(l_url)) l_DescriptionForSummariesChunks += $", URL='{l_url}'";
			var l_MemoryMetadatas = l_BatchTexts.Select(_ => l_DescriptionForSummariesChunks).ToList();

			l_Message = $"saving memory items: start='{batchStart}', end='{batchStart + l_BatchTexts.Count()}'"; AnotarLogger.Trace("" + l_Message);

			await l_SemanticMemory.SaveInformationAsync(
				collection: l_CollectionName,
				texts: l_BatchTexts,
				ids: l_IdFor,
				descriptions: l_MemoryMetadatas,
				additionalMetadatas: l_BatchDescriptions);

			// Reports the fraction of chunks done, e.g. 100/250 = 0.4 after the first batch of
			// 250.
			Progress?.Report((batchStart + l_NumEmbeddingsInBatch) / (float)l_Chunks.Count);
		}

		// Writes the store to disk only after all batches have been saved; the using declaration
		// then disposes it.
		await l_MemoryStore.SaveAsync();

		Progress?.Report(1f);
	}

	/// <summary>
	/// Reads title, date and url only when the text opens with "---" on its own line, scanning up
	/// to the next "---" line. Keys must start the line in lowercase; values are trimmed of spaces
	/// and then quotes, so title: "Hello" gives Hello. Missing keys stay "".
	/// </summary>
	private static void ParseFrontMatter(string Markdown, out string Title, out string Date, out string Url)
	{
		Title = "";
		Date = "";
		Url = "";
		// Normalizing CRLF lets the "---\n" checks match files saved with Windows line endings.
		Markdown = Markdown.Replace("\r\n", "\n");
		if (Markdown.StartsWith("---\n"))
		{
			var val = Markdown[..(Markdown.IndexOf("---\n", 4) + 4)];
			foreach (var line in val.Split('\n'))
			{
				if (line.StartsWith("title:"))
				{
					Title = line[6..].Trim().Trim('"', '\'');
				}
				else if (line.StartsWith("date:"))
				{
					Date = line[5..].Trim().Trim('"', '\'');
				}
				else if (line.StartsWith("url:"))
				{
					Url = line[4..].Trim().Trim('"', '\'');
				}
			}
		}
	}

	/// <summary>
	/// Serialized into each code chunk's metadata so a search hit can be traced back to its media
	/// by hash and to the exact source lines it came from.
	/// </summary>
	public class MemoryMetadata(string Hash, IEnumerable<int> SnippetLines)
	{
		public string Hash { get; set; } = Hash;

		public IEnumerable<int> SnippetLines { get; set; } = SnippetLines;
	}
}
