/*
 * Describes a language model from plain constructor values rather than from an internal model
 * enum, behind the same interface as the built-in models.
 */
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Json;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Model
{
    public class ExternalLanguageModel : ILanguageModel
    {
        public string Name { get; }
        public string ExternalName { get; }
        public ModelProvider Provider { get; }
        public int MaxTokens { get; }
        public int MaxCompletionTokens { get; }
        public IEnumerable<string>? StopSequences { get; }
        public bool SupportsFunctionCall { get; }

        public ExternalLanguageModel(
            string Name,
            ModelProvider Provider,
            int MaxTokens,
            IEnumerable<string>? StopSequences = default,
            string? ExternalName = null,
            int? MaxCompletionTokens = null,
            bool SupportsFunctionCall = false)
        {
            this.Name = Name;
            this.Provider = Provider;
            // ExternalName falls back to Name, and MaxCompletionTokens to MaxTokens, when not
            // given; for example MaxTokens 8192 with no completion limit yields 8192 for both.
            this.ExternalName = ExternalName ?? Name;
            this.MaxTokens = MaxTokens;
            this.MaxCompletionTokens = MaxCompletionTokens ?? MaxTokens;
            this.SupportsFunctionCall = SupportsFunctionCall;
            this.StopSequences = StopSequences;
        }

        /// <summary>
        /// Token counts reuse the Ask internal model's counter with 1.2 as second argument, where
        /// the built-in models pass 1.1; credits are always zero.
        /// </summary>
        public int ComputeTokenCount(string Text) => InternalLanguageModel.Ask.ComputeTokenCount(Text, 1.2);

        public long ComputeCredits(int PromptTokens, int CompletionTokens) => 0;
    }
}
