/*
 * Builds and sends chat-completion requests for one agent in a chat room, and keeps the room's
 * summary and icon current. SendChatRequestAsync stacks a ChatHistory in order: persona, context,
 * document memory, chat memory, tools, a closing instruction, then as much past conversation as
 * fits. It counts each layer's tokens against a budget set by the agent's ratios and the model's
 * limits, and throws ContextWindowOverflowException when a layer exceeds it; that exception
 * becomes a user warning and an empty reply. If a model without native function calling asks for a
 * tool, the request is rerun on a fallback model. RefreshSummaryAsync and UpdateIconAsync run
 * kernel functions and persist the results through the realm wrapper, each with a flag that makes
 * an overlapping call return at once.
 */
using System;
using System.Threading.Tasks;
using DynamicData;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.SemanticKernel.FunctionInvocationFilters;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Realms;
using ReactiveUI;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using ReactiveUI.SourceGenerators;
using Evtanix.DesktopAssistant.Core.Json;
using Microsoft.Extensions.Localization;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Exceptions;
using System.Reactive.Linq;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using System.Collections.Generic;
using MongoDB.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Microsoft.SemanticKernel.TextGeneration;
using Microsoft.SemanticKernel.Embeddings;
using Evtanix.DesktopAssistant.Client.SemanticKernel;
using CommandLine;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers;

public partial class ChatRoomWrapper : IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Returns the cleaned reply, the fallback model's reply when delegation happens, or an empty
    /// string after an overflow or missing-model error has been shown to the user. A non-null
    /// delegatedLanguageModel is used for the request in place of the agent's own model.
    /// </summary>
    private async Task<string> SendChatRequestAsync(Agent agent, MessageDiagnosticData messageDiagnosticData,
        ILanguageModel? delegatedLanguageModel = null, PrepareAnswerResponse? prepareAnswer = null)
    {
        try
        {
            var languageModel = _languageModelFactory.Create(agent.LanguageModelString, _customerSubscription.FeatureLevel);
            var languageModelToUse = delegatedLanguageModel ?? languageModel;
            // The ratios always apply to the agent's own model, even when a delegated model is
            // used; e.g. MaxContextWindow 0.5 of 8000 tokens gives 4000, and MaxResponseSize 0.25
            // of that gives 1000.
            var maxContextTokensWindow = (int)(agent.MaxContextWindow * languageModel.MaxTokens);
            var maxResponseTokensWindow = (int)(agent.MaxResponseSize * maxContextTokensWindow);
            // Each window is capped by the model actually used, so a smaller delegated model
            // shrinks both the context and the response budgets.
            var contextWindow = Math.Min(languageModelToUse.MaxTokens, maxContextTokensWindow);
            var maxTokensWindow = Math.Min(languageModelToUse.MaxCompletionTokens, maxResponseTokensWindow);

            // The agent count is passed so aggregation can depend on whether other agents share
            // the room.
            var needsAggregateMessages = NeedsAggregatedMessages(agent, ChatRoom.Agents.Count() > 1);

            var semanticKernel = _semanticKernelFactory.CreateTransient(languageModelToUse.Provider, languageModelToUse.Name, languageModelToUse.ExternalName);

            var history = new ChatHistory();
            // Running total of prompt tokens; each layer below adds its count and is checked
            // against contextWindow before the next is built.
            var usedWindow = 0;

            // Persona
            var systemMessage = agent.Persona;
            history.AddMessage(AuthorRole.System, systemMessage);
            var personaTokens = languageModelToUse.ComputeTokenCount(agent.Persona);
            usedWindow += personaTokens;
            if (usedWindow > contextWindow)
                throw new ContextWindowOverflowException("cannot add persona to request");

            // Context (seeders)
            var context = BuildContext(agent, messageDiagnosticData);
            var contextTokens = 0;
            if (!string.IsNullOrEmpty(context))
            {
                history.AddMessage(AuthorRole.User, context);
                contextTokens = languageModelToUse.ComputeTokenCount(context);
                usedWindow += contextTokens;
                if (usedWindow > contextWindow)
                    throw new ContextWindowOverflowException("cannot add context to request");
            }

            // Document memory
            var documentMemoryTokens = 0;

            if (!string.IsNullOrEmpty(prepareAnswer?.SemanticSearchQuery))
            {
                // The cap uses what is left after persona and context; e.g. contextWindow 4000
                // with 1000 already used allows 300 tokens.
                var documentMemoryMaxTokens = (int)((contextWindow - usedWindow) * 0.1f); // limit document memory token count to 10% of the remaining window
                var documentMemory = await BuildDocumentMemoryAsync(
                    agent,
                    prepareAnswer.SemanticSearchQuery,
                    messageDiagnosticData,
                    languageModelToUse,
                    documentMemoryMaxTokens
                );

                if (!string.IsNullOrEmpty(documentMemory))
                {
                    history.AddMessage(AuthorRole.User, documentMemory);
                    documentMemoryTokens = languageModelToUse.ComputeTokenCount(documentMemory);
                    usedWindow += documentMemoryTokens;
                    if (usedWindow > contextWindow)
                        throw new ContextWindowOverflowException("cannot add document memory to request");
                }
            }

            // Chat memory
            var chatMemoryTokens = 0;

            if (agent.HasChatMemory)
            {
                // When prepareAnswer or its query list is null, the lifted comparison is false and
                // chat memory is skipped.
                if (prepareAnswer?.FullTextSearchQuery?.Count > 0)
                {
                    // Uses the window left after document memory, so with both memories present
                    // the second gets 10% of a smaller remainder.
                    var chatMemoryMaxTokens = (int)((contextWindow - usedWindow) * 0.1f); // limit chat memory token count to 10% of the remaining window
                    var chatMemory = BuildChatMemory(agent, prepareAnswer.FullTextSearchQuery, messageDiagnosticData, languageModelToUse, chatMemoryMaxTokens);

                    if (!string.IsNullOrEmpty(chatMemory))
                    {
                        history.AddMessage(AuthorRole.User, chatMemory);
                        chatMemoryTokens = languageModelToUse.ComputeTokenCount(chatMemory);
                        usedWindow += chatMemoryTokens;
                        if (usedWindow > contextWindow)
                            throw new ContextWindowOverflowException("cannot add chat memory to request");
                    }
                }
            }

            // Functions
            semanticKernel.FunctionInvocationFilters.Add(new ActionFunctionInvocationFilter(
                OnFunctionInvoked: x => BuildFunctionResult(x.Function.Name, x.Arguments, x.Function.Metadata.Parameters.Select(p => p.Name), x.Result.ToString(), messageDiagnosticData),
                OnFunctionException: (x, e) => BuildFunctionResult(x.Function.Name, x.Arguments, x.Function.Metadata.Parameters.Select(p => p.Name), e.Message, messageDiagnosticData)
            ));

            // These fixed arguments identify the room and the agent to any function this kernel
            // invokes.
            semanticKernel.FunctionInvocationFilters.Add(
                new ContextEnricherFunctionInvocationFilter(new KernelArguments
                {
                    ["chatroomId"] = ChatRoom.Id.ToString(),
                    ["agentName"] = agent.Name,
                    ["agentAvatarUrl"] = AppUtils.GetOnlineAvatarUrl(agent.AvatarId).ToString()
                }));

            // The agent's tools and the room's, as its context subscriptions and document paths.
            var allowedTools = agent.AllowedTools.Concat(ChatRoom.Configuration.AllowedTools).Distinct().ToList();
            semanticKernel.Plugins.AddRange(_toolRegistry.Where(t => allowedTools.Contains(t.Key)).Select(t => t.Value));
            // Tool definitions are charged against the window whether they are sent natively or
            // described in a text message.
            var functionsTokenCount = semanticKernel.Plugins.Sum(p => p.ComputeTokenCount(languageModelToUse.Name, AnotarLogger));
            usedWindow += functionsTokenCount;
            if (usedWindow > contextWindow)
                throw new ContextWindowOverflowException("cannot add functions to request");

            // Models without native function calling receive the tools as a plain user message
            // instead.
            if (semanticKernel.Plugins.Count() > 0 && !languageModelToUse.SupportsFunctionCall)
            {
                var toolsInstruction = BuildToolsInstruction(semanticKernel);
                history.AddMessage(AuthorRole.User, toolsInstruction);
            }

            // Instruction injection
            var language = ChatRoom.Configuration.Language.IsUnspecified ? "" : $" (in **{ChatRoom.Configuration.Language.EnglishName} ONLY** unless asked to switch languages)";
            var chatInstruction = $"# As **{agent.Name}**, provide the next logical response in the conversation{language}. Only one intervention.";
            var instructionTokens = languageModelToUse.ComputeTokenCount(chatInstruction);
            history.AddMessage(AuthorRole.User, chatInstruction);
            usedWindow += instructionTokens;
            // The response budget is reserved first and only the remainder goes to past messages;
            // e.g. 4000 − 1000 − 1500 used leaves 1500.
            var availableWindow = contextWindow - maxTokensWindow - usedWindow;
            if (availableWindow <= 0)
                throw new ContextWindowOverflowException("cannot add chat history to request");

            // Messages
            var messages = BuildChatHistory(languageModelToUse, agent, needsAggregateMessages, availableWindow, out var chatHistoryTokens);
            usedWindow += chatHistoryTokens;

            // If the room has messages but none fit in the remaining window, the request is
            // refused instead of being sent with no conversation.
            if (messages.Count() == 0 && Messages.Count() > 0) // very unlikely edge case
                throw new ContextWindowOverflowException("cannot add chat history to request");

            // The conversation is appended after the instruction, so it is the last part of the
            // prompt.
            history.AddRange(messages);

            // Stop sequences
            var stopSequences = BuildStopSequences(agent, needsAggregateMessages, languageModelToUse);

            // Prompt settings
            var promptExecutionSettings = _promptExecutionSettingsFactory.CreateFromAgent(agent, stopSequences, delegatedLanguageModel);

            // Settings are recorded before the call, so the diagnostics hold them even when the
            // request is later delegated.
            messageDiagnosticData.PromptSettings = promptExecutionSettings;

            var debugInfo = $"sending request to language model: Agent.Name='{agent.Name}', " +
                            $"PersonaTokens='{personaTokens}', " +
                            $"DocumentMemoryTokens='{documentMemoryTokens}', " +
                            $"ChatMemoryTokens='{chatMemoryTokens}', " +
                            $"ContextTokens='{contextTokens}', " +
                            $"FunctionsTokens='{functionsTokenCount}', " +
                            $"ChatInstructionTokens='{instructionTokens}', " +
                            $"MessagesTokens='{chatHistoryTokens}', " +
                            $"TotalTokens='{usedWindow}'";
            AnotarLogger.Trace($"{debugInfo}");

            // run chat request
            var result = await semanticKernel
                .GetRequiredService<IChatCompletionService>(languageModelToUse.Name)
                .GetChatMessageContentAsync(history, promptExecutionSettings, semanticKernel, _cancellationTokenAggregator.CreateToken());

            // A reply with null content is treated as empty text for the checks and cleanup below.
            var chatMessage = result.Content ?? string.Empty;

            // Function call delegation
            // Trigger if we are NOT on the delegated language model, the agent has allowed tools,
            // the model does not support function calls and the answer asks for a tool.
            if (delegatedLanguageModel is null && allowedTools.Count > 0 &&
                !languageModelToUse.SupportsFunctionCall && (chatMessage.Contains("ACTIVATETOOL") ||
                semanticKernel.Plugins.Select(p => p.Name).Where(name => chatMessage.Contains(name)).Count() > 0))
            {
                // explain case
                var debugDelegated = $"delegating function call to fallback model: Agent.Name='{agent.Name}', FallBackModel='{InternalChatLanguageModel.DsChat.AsString(EnumFormat.EnumMemberValue)}'";
                // Both the log entry and the Status text tell that the tool search has moved to
                // the fallback model.
                AnotarLogger.Debug($"{debugDelegated}");
                Status = $"{agent.Name} is looking for the appropriate tool...";

                // erase logged function call for now, will be updated from nested call
                messageDiagnosticData.FunctionCalls = null;

                // by default, chose the best agent for function calling
                var fallBackModel = _languageModelFactory.Create(InternalChatLanguageModel.DsChat);
                // The fallback model goes in as the delegated model; if that call reaches this
                // method again, delegatedLanguageModel is non-null and the delegation condition is
                // false, so it cannot delegate a second time.
                var response = await ProcessChatRequestAsync(agent, messageDiagnosticData, prepareAnswer, fallBackModel);

                return response;
            }

            // populate message diagnostic data
            result.PopulateDiagnosticData(messageDiagnosticData, languageModelToUse);

            // clean up message
            chatMessage = CleanUpMessage(agent, chatMessage);
            // Stop sequences are applied after cleanup, so any text the model produced beyond a
            // stop marker is cut from the cleaned reply.
            chatMessage = EnforceStopSequences(chatMessage, stopSequences);

            return chatMessage;
        }
        catch (ContextWindowOverflowException e)
        {
            var errorMessage = $"unable to process chat request, agent context window is too small: Agent.Name='{agent.Name}', reason='{e.Message}'";
            AnotarLogger.Error($"{errorMessage}");
            Status = "";
            _infoDisplay?.DisplayInformation(
                $"Please increase {agent.Name}'s working memory or reduce the amount of context subscriptions, tools, capacities, or persona size from the agent's configuration.",
                $"{agent.Name} can't process that much information:",
                InfoSeverity.Warning,
                "",
                null);
            // An empty reply tells the caller that nothing was produced; the cause has already
            // been shown through _infoDisplay.
            return "";
        }
        catch (LanguageModelNotFoundException e)
        {
            // This can come from either factory call inside the try, the agent's own model or the
            // fallback model.
            var errorMessage = $"unable to process chat request, language model not found: Agent.Name='{agent.Name}', LanguageModel='{e.LanguageModel}'";
            AnotarLogger.Error($"{errorMessage}");
            Status = "";
            _infoDisplay?.DisplayInformation(
                $"The language model '{e.LanguageModel}' used by {agent.Name} no longer available, please select another one in the agent's configuration.",
                "LLM not found:",
                InfoSeverity.Warning,
                "",
                null);
            return "";
        }
    }
    
    /// <summary>
    /// Asks a kernel function to summarise the whole conversation and stores the result on the
    /// room. The title is also set when it is missing or still the default.
    /// </summary>
    public async Task RefreshSummaryAsync()
    {
        // A call made while a refresh is running returns at once, without waiting for that
        // refresh.
        if (_isRefreshingSummary) return;
        try
        {
            _isRefreshingSummary = true;

            // The text is limited to DsChat's maximum tokens less 500, using a counter with a 1.1
            // factor.
            var chatAsString = GetChatAsString(out var numMessages, out _, int.MaxValue,
                InternalLanguageModel.DsChat.GetMaxTokens() - 500, false, false, true,
                text => InternalLanguageModel.DsChat.ComputeTokenCount(text, 1.1));

            // Fewer than three messages give too little to summarise, so the stored summary is
            // left unchanged.
            if (numMessages < 3)
            {
                var reason = "summary discarded because there are not enough messages";
                AnotarLogger.Debug($"{reason}");
                return;
            }

            var result = await _semanticKernel.InvokeAsync(_fullSummaryExtractor, new KernelArguments { ["input"] = chatAsString });
            var newSummary = CleanUpSummary(result.ToString());

            // The summary is assigned inside a realm write, as a managed object's properties are
            // changed only within a write.
            _realmWrapper.Write(_ => ChatRoom.Summary = newSummary);

            var debugMessage = $"chat room summary refreshed: ChatRoom.Id='{ChatRoom.Id}'\nnewSummary:\n{newSummary}";
            AnotarLogger.Trace($"{debugMessage}");
            
            // update title if not set
            if (string.IsNullOrEmpty(ChatRoom.Name) || ChatRoom.Name is "New chat")
            {
                // Only an empty name or the default "New chat" is replaced, so a name the user
                // chose is kept.
                await UpdateTitleAsync();
            }
        }
        finally
        {
            // Reset in finally so that a failed kernel call or write does not block every later
            // refresh.
            _isRefreshingSummary = false;
        }
    }
    
    /// <summary>
    /// Derives an emoji icon from the room name and stores it, creating a title first when the room
    /// has none.
    /// </summary>
    private async Task UpdateIconAsync()
    {
        if (_isUpdatingIcon) return;
        try
        {
            _isUpdatingIcon = true;

            var message = $"updating chat room icon: ChatRoom.Id='{ChatRoom.Id}'";
            AnotarLogger.Info($"{message}");

            // The icon extractor gets only the room name, so a title must exist before it can run.
            if (string.IsNullOrEmpty(ChatRoom.Name))
            {
                await UpdateTitleAsync();
            }

            var result = await _semanticKernel.InvokeAsync(_iconExtractor, new KernelArguments { ["input"] = ChatRoom.Name });
            // Falls back to the speech-bubble emoji when the model's output has no emoji in it.
            var newIcon = GetFirstEmojiOrDefault(result.ToString(), Default: "💬");

            var oldIcon = ChatRoom.Icon;
            _realmWrapper.Write(_ => ChatRoom.Icon = newIcon);
            
            var debugMessage = $"chat room icon updated: ChatRoom.Id='{ChatRoom.Id}', oldIcon='{oldIcon}', newIcon='{newIcon}'";
            AnotarLogger.Trace($"{debugMessage}");
        }
        finally
        {
            // Reset in finally so that an exception does not leave icon updates blocked for good.
            _isUpdatingIcon = false;
        }
    }
}
