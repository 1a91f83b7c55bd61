using EnumsNET;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Json;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Model
{
    /// <summary>
    /// Wraps an InternalChatLanguageModel and exposes it through ILanguageModel.
    /// </summary>
    public class BuiltInLanguageModel : ILanguageModel
    {
        private readonly InternalChatLanguageModel _internalChatLanguageModel;
        public string Name => _internalChatLanguageModel.AsString(EnumFormat.EnumMemberValue);
        /// <summary>
        /// ExternalName is the name of the mapped language model, which can differ from Name.
        /// </summary>
        public string ExternalName => _internalChatLanguageModel.ToLanguageModel().AsString(EnumFormat.EnumMemberValue);
        public ModelProvider Provider => _internalChatLanguageModel.GetProvider();
        public int MaxTokens => _internalChatLanguageModel.GetMaxTokens();
        public int MaxCompletionTokens => _internalChatLanguageModel.GetMaxCompletionTokens();
        /// <summary>
        /// Built-in models never use stop sequences.
        /// </summary>
        public IEnumerable<string>? StopSequences => null;
        public bool SupportsFunctionCall => _internalChatLanguageModel.SupportsFunctionCall();

        public BuiltInLanguageModel(InternalChatLanguageModel InternalChatLanguageModel)
        {
            _internalChatLanguageModel = InternalChatLanguageModel;
        }

        /// <summary>
        /// The 1.1 factor inflates the count by ten percent, so 1000 tokens are reported as about
        /// 1100.
        /// </summary>
        public int ComputeTokenCount(string Text) => _internalChatLanguageModel.ComputeTokenCount(Text, 1.1);

        public long ComputeCredits(int PromptTokens, int CompletionTokens) => _internalChatLanguageModel.ComputeCredits(PromptTokens, CompletionTokens);

        /// <summary>
        /// The listed models are available at every feature level; every other model needs feature
        /// level 2 or higher.
        /// </summary>
        public bool IsAvailable(int FeatureLevel)
        {
            // free users also have access to this specific image generation model
            if (_internalChatLanguageModel == InternalChatLanguageModel.GoogleGemini20Flash20250205) return true;

            // free users also have access to this specific reasoning model
            if (_internalChatLanguageModel== InternalChatLanguageModel.XaiGrok3Mini) return true;

            // free users also have access to this specific non-reasoning model
            if (_internalChatLanguageModel == InternalChatLanguageModel.XaiGrok3Standard) return true;

            // free users also have access to this specific non-reasoning model
            if (_internalChatLanguageModel == InternalChatLanguageModel.AnthropicClaude37Sonnet) return true;

            // free users also have access to this specific mathematics reasoning model
            if (_internalChatLanguageModel == InternalChatLanguageModel.DeepseekR1) return true;

            // free users also have access to this specific distilled version of the mathematics reasoning model
            if (_internalChatLanguageModel == InternalChatLanguageModel.DeepseekR1Distill) return true;

            return FeatureLevel >= 2;
        }
    }
}
