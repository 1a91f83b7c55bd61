/*
 * Turns an agent's generation settings into Semantic Kernel prompt execution settings for the
 * provider of the chosen model. The model comes from an override or from LanguageModelFactory. The
 * response token limit is derived from the agent's fractional context and response sizes, then
 * capped by the model's completion limit.
 */
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Connectors.MistralAI;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class PromptExecutionSettingsFactory
    {
        private readonly LanguageModelFactory _languageModelFactory;

        public PromptExecutionSettingsFactory(LanguageModelFactory LanguageModelFactory)
        {
            _languageModelFactory = LanguageModelFactory;
        }

        public PromptExecutionSettings CreateFromAgent(Agent Agent, IList<string> StopSequences = null, ILanguageModel OverrideLanguageModel = null)
        {
            // An override model takes precedence; otherwise the agent's model string is resolved
            // through the factory, passing int.MaxValue.
            var model = OverrideLanguageModel ?? _languageModelFactory.Create(Agent.LanguageModelString, int.MaxValue);

            // MaxContextWindow and MaxResponseSize act as fractions, and each cast truncates.
            // Example: 0.5 of 128000 tokens gives 64000, and 0.25 of that gives 16000, which is
            // then limited to MaxCompletionTokens, say 4096.
            int contextWindow = (int)(Agent.MaxContextWindow * model.MaxTokens);
            int responseTokens = (int)(Agent.MaxResponseSize * contextWindow);
            responseTokens = Math.Min(responseTokens, model.MaxCompletionTokens);

            switch (model.Provider)
            {
                case ModelProvider.OpenAI:
                case ModelProvider.External:
                    // OpenAI and External providers share OpenAI settings. Only the first four
                    // stop sequences are passed, and automatic kernel function invocation is set
                    // only for models that support function calls.
                    return new OpenAIPromptExecutionSettings
                    {
                        MaxTokens = responseTokens,
                        Temperature = (double)Agent.Temperature,
                        TopP = (double)Agent.TopP,
                        FrequencyPenalty = (double)Agent.FrequencyPenalty,
                        PresencePenalty = (double)Agent.PresencePenalty,
                        StopSequences = StopSequences?.Take(4).ToList(),
                        ToolCallBehavior = model.SupportsFunctionCall ? ToolCallBehavior.AutoInvokeKernelFunctions : null,
                    };

                case ModelProvider.Mistral:
                    return new MistralAIPromptExecutionSettings
                    {
                        MaxTokens = responseTokens,
                        Temperature = (double)Agent.Temperature,
                        TopP = (double)Agent.TopP,
                        // Other parameters are not supported by the current version of the MistralAI connector
                        ToolCallBehavior = model.SupportsFunctionCall ? MistralAIToolCallBehavior.AutoInvokeKernelFunctions : null,
                    };

                // Ollama also uses OpenAI settings, but it passes every stop sequence and sets no
                // tool call behavior.
                case ModelProvider.Ollama:
                    return new OpenAIPromptExecutionSettings
                    {
                        MaxTokens = responseTokens,
                        Temperature = (double)Agent.Temperature,
                        TopP = (double)Agent.TopP,
                        FrequencyPenalty = (double)Agent.FrequencyPenalty,
                        PresencePenalty = (double)Agent.PresencePenalty,
                        StopSequences = StopSequences,
                    };

                default:
                    // Any other provider value throws, so a new provider needs its own case here.
                    throw new NotImplementedException($"No prompt execution settings defined for provider '{model.Provider}'");
            }
        }
    }
}
