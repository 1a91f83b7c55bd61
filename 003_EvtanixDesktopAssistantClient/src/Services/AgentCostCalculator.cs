/*
 * Estimates what running an agent costs in language-model credits. CalculateCreditCost gathers the
 * agent's subscribed context, optionally adds the agent's own context and the current user's
 * context, compacts the result to JSON and counts its tokens with the agent's model. It then adds
 * fixed allowances for a time prefix, chat memory, documents and tools. It returns two figures:
 * credits for that estimated input alone, and credits for the largest input and output the agent's
 * window settings allow.
 */
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Data;

namespace Evtanix.DesktopAssistant.Client.Services;

public class AgentCostCalculator
{
    private readonly RealmWrapper _realmWrapper;
    private readonly ContextAggregator _contextAggregator;
    private readonly LanguageModelFactory _languageModelFactory;


    public AgentCostCalculator(RealmWrapper RealmWrapper, ContextAggregator ContextAggregator, LanguageModelFactory LanguageModelFactory)
    {
        this._realmWrapper = RealmWrapper;
        this._contextAggregator = ContextAggregator;
        this._languageModelFactory = LanguageModelFactory;
    }

    public (long QuotaCost, long CreditCost) CalculateCreditCost(Agent Agent)
    {
        // Get the current context as a JSON string
        var contextCollection = _contextAggregator.GetContextCollection(Agent.ContextSubscriptions);
        if (Agent.HasSenseOfSelf)
        {
            // Keyed by agent name; the indexer overwrites any subscribed context with the same
            // key, and the user entry below wins if both names match.
            contextCollection[Agent.Name] = JsonHelper.Serialize(new AgentSelfContext(Agent));
        }

        if (Agent.KnowsUser)
        {
            contextCollection[_realmWrapper.CurrentUser.Name] = JsonHelper.Serialize(new UserContext(_realmWrapper.CurrentUser));
        }

        var contextJson = contextCollection.ToJson();
        // Blank JSON is left as it is, so compaction runs only on real content.
        if (!string.IsNullOrWhiteSpace(contextJson))
        {
            contextJson = JsonHelper.Compact(contextJson);
        }

        // Using the selected language model, count the number of tokens in the context and the system prompt

        var languageModel = _languageModelFactory.TryCreate(Agent.LanguageModelString, int.MaxValue);
        // Without a model there is nothing to count tokens with, so both costs are zero.
        if (languageModel == null)
        {
            return (0L, 0L);
        }
        var inputTokenCount = languageModel.ComputeTokenCount(contextJson);
        inputTokenCount += languageModel.ComputeTokenCount(Agent.Name);
        inputTokenCount += languageModel.ComputeTokenCount(Agent.Role);
        inputTokenCount += languageModel.ComputeTokenCount(Agent.Persona);
        inputTokenCount += languageModel.ComputeTokenCount("This is an example of a short sentence.");
        if (Agent.HasSenseOfTime)
        {
            // This counts the literal format pattern plus "> ", which approximates the tokens a
            // timestamp prefix adds.
            inputTokenCount += languageModel.ComputeTokenCount($"{"yyyy-MM-ddTHH:mm:ss"}> ");
        }

        if (Agent.HasChatMemory)
        {
            inputTokenCount += 500;
        }

        if (Agent.AllowedDocumentPaths.Count > 0)
        {
            // We cannot know how big the documents are, so we assume a few pages worth of text.
            inputTokenCount += 750;
        }

        if (Agent.AllowedTools.Count > 0)
        {
            // Integer math gives 20 tokens per tool, so 3 tools add 300 / 5 = 60.
            inputTokenCount += Agent.AllowedTools.Count * 100 / 5;
        }

        var quotaCost = languageModel.ComputeCredits(inputTokenCount, 0);
        // Both settings act as multipliers and the casts truncate. With a window of 0.5, 8000
        // model tokens and a response size of 0.25, the total is 4000, with 1000 output and 3000
        // input.
        var maxTotalToken = (int)(Agent.MaxContextWindow * languageModel.MaxTokens);
        var maxOutputToken = (int)(Agent.MaxResponseSize * maxTotalToken);
        var maxInputToken = maxTotalToken - maxOutputToken;
        var creditCost = languageModel.ComputeCredits(maxInputToken, maxOutputToken);
        return (QuotaCost: quotaCost, CreditCost: creditCost);
    }
}
