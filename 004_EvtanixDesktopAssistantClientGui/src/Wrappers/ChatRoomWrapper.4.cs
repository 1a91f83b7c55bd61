/*
 * Decides which agents answer the newest chat message and drives each answer through to a posted
 * message. ProcessNewMessageAsync checks a series of gates: the room must be active, no other run
 * in progress, the room selected or allowed in the background, and the human not typing. It then
 * picks the agents named in the last message, or random ones when none are named. When needed, it
 * asks the kernel through PrepareAnswerAsync for a preferred next speaker or a pause. Agents are
 * then tried in order until one posts a reply. Each reply comes from ProcessChatRequestAsync,
 * which builds a trimmed history and passes it via ProcessConversationAsync to
 * SendChatRequestAsync. Runs share the _isProcessingMessage flag, Status and each agent's IsTyping
 * flag, written through _realmWrapper.
 */
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Connectors.OpenAI;
using Evtanix.DesktopAssistant.Client.Helpers.JsonRepair;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using ReactiveUI;
using Realms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers
{
    public partial class ChatRoomWrapper : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles at most one answer round for the last message; returns early, without posting,
        /// whenever a gate below fails.
        /// </summary>
        private async Task ProcessNewMessageAsync()
        {
            // This return comes before the try, so an inactive room leaves _isProcessingMessage
            // untouched.
            if (!ChatRoom.IsActive)
            {
                return;
            }

            // A call that arrives while another run is in progress is dropped, not queued.
            if (_isProcessingMessage)
            {
                AnotarLogger.Debug($"message processing already in progress");
                return;
            }

            try
            {
                // Set inside the try so the outer finally resets it on every exit, including the
                // early returns below.
                _isProcessingMessage = true;

                // An unselected room continues only when its configuration allows background
                // activity.
                if (!IsSelected && !ChatRoom.Configuration.IsActiveInBackground)
                {
                    AnotarLogger.Debug($"conversation paused because not selected");
                    return;
                }

                // The status depends on the agent count: two or more agents give the plural text,
                // one gives that agent's name, and none gives an empty status.
                if (IsHumanTyping)
                {
                    AnotarLogger.Debug($"conversation paused because human is typing");
                    if (ChatRoom.Agents.Count() > 1)
                    {
                        Status = "Agents let you have your say...";
                    }
                    else if (ChatRoom.Agents.Count() == 1)
                    {
                        Status = $"{ChatRoom.Agents.First().Name} lets you have your say...";
                    }
                    else
                    {
                        Status = "";
                    }
                    return;
                }

                var lastMessage = Messages.Last();
                // Agents named in the last message take precedence; random agents are drawn only
                // when none are named.
                var referredAgents = GetReferredAgentList(lastMessage);
                if (referredAgents.Count == 0)
                {
                    referredAgents = GetRandomAgentList(lastMessage);
                }
                if (referredAgents.Count == 0)
                {
                    AnotarLogger.Debug($"no agent to respond");
                    return;
                }

                AnotarLogger.Debug($"{referredAgents.Count} agent(s) can respond to {lastMessage.AuthorName}: {string.Join(", ", referredAgents.Select(a => a.Name).ToArray())}");

                // Stays null with a single agent that NeedsPrepareAnswer rejects;
                // bestResponderName is then null and conversationPaused false.
                PrepareAnswerResponse? prepareAnswer = null;

                if (ChatRoom.Agents.Count() > 1 || NeedsPrepareAnswer(referredAgents.First()))
                {
                    if (ChatRoom.Agents.Count() > 1)
                    {
                        Status = "Agents are thinking...";
                    }
                    else if (ChatRoom.Agents.Count() == 1)
                    {
                        Status = $"{ChatRoom.Agents.First().Name} is thinking...";
                    }

                    prepareAnswer = await PrepareAnswerAsync();
                }

                var bestResponderName = prepareAnswer?.NextSpeaker;
                // A pause counts only when no next speaker is named; for example,
                // ConversationPaused true with NextSpeaker "Bob" does not pause.
                var conversationPaused = (prepareAnswer?.ConversationPaused ?? false) && string.IsNullOrEmpty(bestResponderName);
                // Only with several agents can the model hand the turn back to the user; a single
                // agent ignores both the pause and a user name.
                if (ChatRoom.Agents.Count() > 1 && (conversationPaused || bestResponderName == _realmWrapper.CurrentUser.Name))
                {
                    AnotarLogger.Debug($"waiting for {_realmWrapper.CurrentUser.Name}'s response");
                    Status = "Agents let you have your say...";
                    return;
                }

                // Moves the model's preferred responder to the front and keeps the others in
                // order, e.g. [A, B, C] with C preferred becomes [C, A, B]. A name not among the
                // referred agents changes nothing.
                if (referredAgents.Count > 1 && !string.IsNullOrEmpty(bestResponderName) && referredAgents.Select(a => a.Name).Contains(bestResponderName))
                {
                    if (bestResponderName != referredAgents.Select(a => a.Name).First())
                    {
                        var bestAgent = referredAgents.Where(a => a.Name == bestResponderName).First();
                        referredAgents = referredAgents.Where(a => a != bestAgent).ToList();
                        referredAgents.Insert(0, bestAgent);
                        AnotarLogger.Debug($"{bestAgent.Name} has been prioritized.");
                    }
                }

                // Agents are tried in order, and the first posted reply ends the loop. Silence or
                // three rejected replies moves on to the next agent.
                foreach (var agent in referredAgents)
                {
                    try
                    {
                        // The counters are reset for each agent, so one agent's rejected replies
                        // do not count against the next.
                        bool tooManyFailsInARow = false;
                        int failsInARow = 0;
                        string answer = "";
                        bool success = false;

                        // The same agent is asked again after an impersonation is rejected. The
                        // loop ends on success, when the agent stays silent, or after three
                        // rejected replies in a row.
                        while (!success && !tooManyFailsInARow)
                        {
                            Status = $"{agent.Name} is typing...";

                            // The agent's IsTyping flag marks it as answering this message.
                            // The finally below clears it on every path out of an attempt.
                            _realmWrapper.Write(realm =>
                            {
                                agent.IsTyping = true;
                            });

                            var stopwatch = Stopwatch.StartNew();
                            var messageDiagnosticData = new MessageDiagnosticData();

                            answer = await ProcessChatRequestAsync(agent, messageDiagnosticData, prepareAnswer);

                            AnotarLogger.Trace($"{agent.Name} responded: {answer}");

                            // An exact silence reply is not counted as a failure; the flag is
                            // reused only to leave the retry loop and move to the next agent.
                            if (answer == "{SILENCE}")
                            {
                                AnotarLogger.Debug($"{agent.Name} has nothing to say");
                                tooManyFailsInARow = true;
                                continue;
                            }

                            // When the token appears inside longer text, it is stripped and the
                            // rest is used as the reply.
                            answer = answer.Replace("{SILENCE}", "").Trim();

                            // Does the agent leave the conversation
                            if (answer.Contains("{EXIT}"))
                            {
                                AnotarLogger.Debug($"{agent.Name} is leaving the conversation");
                                // The remaining text is still posted, even if it is empty, and no
                                // diagnostic data is attached.
                                answer = answer.Replace("{EXIT}", "");

                                await AddAgentMessageAsync(answer, agent);

                                _realmWrapper.Write(realm =>
                                {
                                    agent.IsTyping = false;
                                });
                                // An exit ends processing for the whole message, so no later agent
                                // replies to it. The finally still runs and clears IsTyping
                                // again.
                                return;
                            }

                            // Better to check manually because of all these small models who keeps mimicking the history
                            if (answer.StartsWith($"{_realmWrapper.CurrentUser.Name}:"))
                            {
                                AnotarLogger.Warn($"{agent.Name} tried to impersonate {_realmWrapper.CurrentUser.Name}");
                                // Pre-increment: the first and second rejections retry, and the
                                // third sets the flag and ends this agent's attempts.
                                tooManyFailsInARow = ++failsInARow >= 3;
                                continue;
                            }

                            // Catches replies in which the agent speaks as another agent rather
                            // than as the user.
                            var realImpersonatedAgent = GetImpersonatedAgent(agent, answer);
                            if (realImpersonatedAgent != null)
                            {
                                AnotarLogger.Warn($"{agent.Name} tried to impersonate {realImpersonatedAgent.Name}");
                                tooManyFailsInARow = ++failsInARow >= 3;
                                continue;
                            }

                            // The model's own response time is subtracted from the simulated
                            // writing time; for example, a delay of 5 s with a 3.2 s request waits
                            // 1.8 s, and a request longer than the delay waits not at all.
                            var delay = ComputeAgentDelay(ChatRoom.Configuration.AgentWritingSpeed, answer.Length, ChatRoom.Agents.Count);
                            stopwatch.Stop();
                            var remainingDelay = delay - stopwatch.Elapsed;
                            if (remainingDelay > TimeSpan.Zero)
                            {
                                AnotarLogger.Debug($"waiting for {Math.Round(remainingDelay.TotalMilliseconds)} milliseconds to simulate writing speed");
                                await Task.Delay(remainingDelay);
                            }

                            await AddAgentMessageAsync(answer, agent, messageDiagnosticData);

                            success = true;
                            stopwatch = null;
                            messageDiagnosticData = null;
                        }

                        if (success)
                        {
                            break;
                        }
                        answer = null;
                    }
                    finally
                    {
                        // Runs after each agent whether it succeeded, fell silent, exhausted its
                        // retries, exited or threw, so no agent is left marked as typing.
                        _realmWrapper.Write(realm =>
                        {
                            agent.IsTyping = false;
                        });

                        Status = string.Empty;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                AnotarLogger.Debug($"new message processing canceled: chatRoom.Id={ChatRoom.Id}");
                return;
            }
            finally
            {
                _isProcessingMessage = false;
            }
        }

        /// <summary>
        /// Asks the kernel for JSON naming the next speaker and whether to pause, and returns null
        /// when that JSON cannot be parsed. The caller treats null as no preference and no pause.
        /// </summary>
        private async Task<PrepareAnswerResponse?> PrepareAnswerAsync()
        {
            // Agent names are shuffled on every call, and the user's name is always appended last.
            var names = ChatRoom.Agents.Select(x => x.DecoratedName).ToList().Shuffle();
            names.Add(_realmWrapper.CurrentUser.DecoratedName);

            var args = new KernelArguments();
            args.Add("input", GetChatAsString(false, false, 5));
            args.Add("names", string.Join(", ", names));

            // The token comes from the shared aggregator, so cancelling it raises the
            // OperationCanceledException caught in ProcessNewMessageAsync.
            var result = await _semanticKernel.InvokeAsync(_prepareAnswer, args, _cancellationTokenAggregator.CreateToken());
            var raw = result.ToString().Trim();

            // Model output is repaired first, because it may not be strictly valid JSON.
            var repairedJson = new JsonRepair(JsonRepair.InputType.LLM).RepairJson(raw);
            AnotarLogger.Trace($"preparing answer:\n{repairedJson}");
            var prepareAnswer = JsonHelper.Deserialize<PrepareAnswerResponse>(repairedJson);
            if (prepareAnswer == null)
            {
                AnotarLogger.Warn($"failed to parse preparatory information for the response:\n{repairedJson}");
            }
            return prepareAnswer;
        }

        /// <summary>
        /// Builds a history shaped by the number of agents in the room and returns the agent's raw
        /// reply text.
        /// </summary>
        private async Task<string> ProcessChatRequestAsync(
            Agent agent,
            MessageDiagnosticData? messageDiagnosticData = null,
            PrepareAnswerResponse? prepareAnswer = null,
            ILanguageModel? delegatedLanguageModel = null)
        {
            var messageContent = string.Empty;

            // A single agent gets at most 10 messages within 700 characters, with no per-message
            // cut.
            if (ChatRoom.Agents.Count == 1)
            {
                var trimmedHistory = GetChatHistory(10, 700);

                var freshLine = new ChatMessageContent
                {
                    Role = AuthorRole.User,
                    Content = $"Reply in a natural chat with English short sentences and please avoid repeating yourself.\n{trimmedHistory.Last().Content}",
                };

                // The last entry is replaced by a user message that carries the instruction
                // prefix, whatever that entry's original role was.
                trimmedHistory.Remove(trimmedHistory.Last());
                trimmedHistory.Add(freshLine);
                // The name instruction is appended after the chat lines, as the final entry of the
                // history.
                trimmedHistory.AddSystemMessage($"Your name is '{agent.Name}'.");

                messageContent = await ProcessConversationAsync(
                    agent,
                    trimmedHistory,
                    messageDiagnosticData,
                    prepareAnswer,
                    delegatedLanguageModel);
            }
            else
            {
                // Several agents get at most 10 messages within 910 characters, and each message
                // text is cut to 210 characters.
                var trimmedHistory = GetChatHistory(10, 910, 210);

                trimmedHistory.AddSystemMessage($"Your name is '{agent.Name}'.");

                messageContent = await ProcessConversationAsync(
                    agent,
                    trimmedHistory,
                    messageDiagnosticData,
                    prepareAnswer,
                    delegatedLanguageModel);
            }
            return messageContent;
        }

        /// <summary>
        /// The last messages, events included, within MaxMessages and MaxCharacters; each text is
        /// cut to MaxMessageCharacters. With several agents every line is prefixed with its
        /// author's name. Agent messages become assistant messages, all others user messages.
        /// </summary>
        private ChatHistory GetChatHistory(int MaxMessages, int MaxCharacters, int MaxMessageCharacters = int.MaxValue)
        {
            var history = new ChatHistory();
            // Author-name prefixes are used only when several agents share the room, so that
            // speakers can be told apart.
            var withNames = ChatRoom.Agents.Count > 1;
            foreach (var message in GetLastMessages(out _, out _, MaxMessages, MaxCharacters, false, withNames))
            {
                // Cuts by character count; for example, a 250-character text with a limit of 210
                // keeps its first 210 characters.
                var text = message.Text.Length > MaxMessageCharacters ? message.Text[..MaxMessageCharacters] : message.Text;
                history.AddMessage(message.AuthorRole == Role.Agent ? AuthorRole.Assistant : AuthorRole.User,
                                   FormatMessage(message.AuthorName, text, message.Creation, false, withNames));
            }
            return history;
        }

        /// <summary>
        /// SendChatRequestAsync builds the request itself from the room's messages within the
        /// agent's token budget, so the given history is only logged.
        /// </summary>
        private async Task<string> ProcessConversationAsync(
            Agent agent,
            ChatHistory history,
            MessageDiagnosticData? messageDiagnosticData,
            PrepareAnswerResponse? prepareAnswer,
            ILanguageModel? delegatedLanguageModel)
        {
            AnotarLogger.Trace($"processing conversation: Agent.Name='{agent.Name}', History:\n{string.Join("\n", history.Select(x => $"{x.Role}={x.Content}"))}");
            // A fresh diagnostic object replaces null, so SendChatRequestAsync always receives
            // one.
            return await SendChatRequestAsync(agent, messageDiagnosticData ?? new MessageDiagnosticData(), delegatedLanguageModel, prepareAnswer);
        }
    }
}
