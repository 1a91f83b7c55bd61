/*
 * Builds several summaries of each non-image media transcription, from short to long, and stores
 * the ones that pass its checks on the media record. UpdateSummariesAsync visits media that have
 * no summaries and awaits SummarizeAsync for each one in turn. SummarizeAsync shortens the text
 * with Truncate and runs the prompt function. It then repairs and parses the JSON reply into
 * MultiLevelSummary, filters the levels by length and writes the result. Errors inside
 * SummarizeAsync are logged and not rethrown, so one failing media does not stop the loop in
 * UpdateSummariesAsync.
 */
using DynamicData;
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Helpers.JsonRepair;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services;

public class MediaSummarizer
{
    /// <summary>
    /// Property names match the JSON keys requested in the prompt, and any key the model leaves out
    /// stays null.
    /// </summary>
    private class MultiLevelSummary
    {
        public string? OneSentence { get; set; }
        public string? TwoSentences { get; set; }
        public string? FourSentences { get; set; }
        public string? EightSentences { get; set; }
        public string? SixteenSentences { get; set; }
    }

    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.MediaSummarizer");

    private readonly RealmWrapper _realmWrapper;
    private readonly Kernel _semanticKernel;
    /// <summary>
    /// Built once in the constructor and reused for every media.
    /// </summary>
    private KernelFunction _summaryExtractor;
    private const InternalLanguageModel LANGUAGE_MODEL = InternalLanguageModel.MistralSmall;

    public MediaSummarizer(RealmWrapper RealmWrapper, Kernel Kernel)
    {
        _realmWrapper = RealmWrapper;
        _semanticKernel = Kernel;

        // The prompt ends at "JsonResult = " so the model's continuation should be the JSON object
        // itself; MaxTokens of 2000 matches the 2000 tokens Truncate reserves for the reply.
        _summaryExtractor = _semanticKernel.CreateFunctionFromPrompt("""
            {{$input}}
            
            (end of TEXT)
            
            Summarize TEXT by producing a series of summaries, starting with a one-sentence summary and then creating subsequent summaries that are each about twice as long as their predecessor. It is essential that each summary is a complete and thorough representation of TEXT, independent of the other summaries, so that the reader can understand the content without needing to refer to any of the other summaries for context or clarification. Create a total of 1-5 independent summaries of progressively increasing size. Stop when the summaries become redundant or larger than the original TEXT, or when the maximum number of summaries has been reached. Don't made up any information that isn't in the original TEXT.

            You must only return a perfectly valid JSON with exactly the following structure and syntax, and nothing else:
            (example)
            JsonResult =
            {
                "OneSentence": "...",
                "TwoSentences": "...",
                "FourSentences": "...",
                "EightSentences": "...",
                "SixteenSentences": "..."
            }

            (output)
            JsonResult = 

            """,
        new OpenAIPromptExecutionSettings()
        {
            ModelId = LANGUAGE_MODEL.AsString(EnumFormat.EnumMemberValue),
            MaxTokens = 2000,
            Temperature = 0.5,
            TopP = 1,
            FrequencyPenalty = 0.0,
            PresencePenalty = 1.0
        });
    }

    public async Task UpdateSummariesAsync()
    {
        if (_realmWrapper.Medias == null)
        {
            return;
        }

        // ToList fixes the set of media before any await, so summaries written during the loop do
        // not change which items are visited.
        foreach (var media in _realmWrapper.Medias.Where(x => !x.Summaries.Any()).ToList())
        {
            await SummarizeAsync(media);
        }
    }

    public async Task SummarizeAsync(Media Media)
    {
        // Images keep an empty summary list, so they match the filter again on every
        // UpdateSummariesAsync call.
        if (Media.Type == MediaType.Image)
        {
            return;
        }

        try
        {
            // The shortened text is used for the prompt and also for the later half-length limit
            // and the 500-character fallback.
            var transcription = Truncate(Media.Transcription, out var truncated);

            if (truncated)
            {
                AnotarLogger.Warn($"media transcription has been truncated before summarization: Media.Name='{Media.Name}', Media.Hash='{Media.Hash}', Media.Transcription.OldLength='{Media.Transcription.Length}', Media.Transcription.NewLength='{transcription.Length}'");
            }

            var results = await _semanticKernel.InvokeAsync(_summaryExtractor, new KernelArguments() { { "input", transcription } });

            var rawJson = results.ToString();
            var repairedJson = new JsonRepair(JsonRepair.InputType.LLM).RepairJson(rawJson);
            // A plain string comparison; any change made by the repair step only triggers this
            // warning.
            if (rawJson != repairedJson)
            {
                AnotarLogger.Warn($"repaired the json emitted by the 'IncrementalSummaryExtractor' semantic function: Media.Name='{Media.Name}', Media.Hash='{Media.Hash}'");
            }

            var summary = JsonHelper.Deserialize<MultiLevelSummary>(repairedJson);
            if (summary is null)
            {
                throw new Exception("failed to parse the multi-level summary");
            }

            var summaries = new List<string>();
            var previous = "";
            // Order matters: levels are checked shortest first, and a null level ends the loop.
            foreach (var item in new string?[] { summary.OneSentence, summary.TwoSentences, summary.FourSentences, summary.EightSentences, summary.SixteenSentences })
            {
                if (item is null)
                {
                    break;
                }

                var length = item.Length;

                // A level is kept only if it is at least 1.5 times the last kept one. Example:
                // after a kept 100-character level, a 140-character level is skipped (140 < 150)
                // and a 300-character one is kept. The first level compares against an empty
                // string, so it always passes this check. A level longer than half the
                // transcription ends the loop, and larger levels are dropped with it.
                if (length < previous.Length * 1.5)
                {
                    continue;
                }
                else if (length > transcription.Length / 2 )
                {
                    break;
                }

                summaries.Add(item);

                previous = item;
            }

            var diagnosticData = new KernelFunctionDiagnosticData();
            results.PopulateDiagnosticData(diagnosticData, LANGUAGE_MODEL);
            AnotarLogger.Debug($"LLM called to create multi-level summary for media: Name='{Media.Name}', Hash='{Media.Hash}', LevelCount='{summaries.Count}', DiagnosticData=\n{JsonHelper.Serialize(diagnosticData)}");

            // Fallback: a short transcription with no kept level becomes its own single summary.
            // Example: a 300-character text whose one-sentence summary is 200 characters fails the
            // half-length limit (200 > 150), so the text itself is stored.
            if (!summaries.Any() && transcription.Length < 500)
            {
                summaries.Add(transcription);
            }

            // Managed Realm objects can only be changed inside a write transaction, while
            // unmanaged ones are edited directly. Clear before AddRange replaces the old summaries
            // instead of adding to them.
            if (Media.IsManaged)
            {
                _realmWrapper.Write((Realm realm) =>
                {
                    Media.Summaries.Clear();
                    Media.Summaries.AddRange(summaries);
                });
            }
            else
            {
                Media.Summaries.Clear();
                Media.Summaries.AddRange(summaries);
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so the media keeps its previous summaries.
            AnotarLogger.ErrorException($"failed to summarize media: Name='{Media.Name}', Hash='{Media.Hash}', Reason='{ex.Message}'", ex);
        }
    }      

    private string Truncate(string Text, out bool Truncated)
    {
        var text = Text;
        Truncated = false;

        // Each pass cuts 10% of the characters until the estimated token count, padded by 1.1 and
        // plus 2000 for the reply, is below 90% of the model's limit. Example: with a limit of
        // 32,000 tokens the input must estimate under 26,800.
        while (LANGUAGE_MODEL.ComputeTokenCount(text, 1.1) + 2000 >= LANGUAGE_MODEL.GetMaxTokens() * 0.9)
        {
            text = text.Substring(0, (int)(text.Length * 0.9));
            Truncated = true;
        }

        return text;
    }
}
