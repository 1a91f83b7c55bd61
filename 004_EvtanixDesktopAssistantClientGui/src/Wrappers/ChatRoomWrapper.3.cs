using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Services.SemanticMediaIndexer;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using Microsoft.SemanticKernel.Memory;
using MongoDB.Bson;
using NLog;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evtanix.DesktopAssistant.Core.Json;
using System;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers
{
    public partial class ChatRoomWrapper : IDisposable
    {
        #region Static data

        static NLog.Logger AnotarLogger = LogManager.GetLogger($"Evtanix.DesktopAssistant.Client.Gui.Wrappers.ChatRoomWrapper");

        #endregion

        #region Find messages and format them

        IList<string> BuildStopSequences(
            Agent Agent,
            bool AggregateMessages,
            ILanguageModel LanguageModel)
        {
            var result = new List<string>();

            if (AggregateMessages)
            {
                // With timestamps, every history line starts with the year, so "\n" followed by
                // the year and a dash stops the model before it writes another dated line. This
                // relies on the current year.
                if (Agent.HasSenseOfTime)
                {
                    var Year = DateTime.Now.Year.ToString();
                    result.Add($"\n{Year}-");
                }
                else
                {
                    // Without timestamps, lines start with "Name:", so every Agent, the current
                    // user and every past author stops the model before it speaks as someone else.
                    var Participants = 
                        ChatRoom.Agents.Select(a => a.Name)
                        .Append(_realmWrapper.CurrentUser.Name);

                    var Speakers = 
                            Messages
                            .AsEnumerable()
                            .Select(m => m.AuthorName)
                            .Distinct();

                    // Union removes duplicates, so a participant who has also spoken yields one
                    // stop sequence.
                    var StopSequences =
                            Participants
                            .Union(Speakers);

                    result.AddRange(StopSequences.Select(n => $"\n{n}:"));
                }
            }

            // The model's own stop sequences are always appended, even when messages are not
            // aggregated.
            if (LanguageModel.StopSequences != null)
            {
                result.AddRange(LanguageModel.StopSequences);
            }

            return result;
        }

        bool NeedsAggregatedMessages(Agent Agent, bool IsMultiAgent)
        {
            return (Agent.HasSenseOfTime || IsMultiAgent);
        }

        IEnumerable<ChatMessageContent> BuildChatHistory(
            ILanguageModel LanguageModel,
            Agent Agent,
            bool AggregateMessages,
            int MaxTokens,
            out int MessagesTokens)
        {
            var result = new List<ChatMessageContent>();

            if (AggregateMessages)
            {
                // The count is unbounded, so the token budget alone limits how much history is
                // included.
                int Count = Int32.MaxValue;
                int OutCount;
                bool WithTimestamp = Agent.HasSenseOfTime;
                string ChatMessage = GetChatAsString(
                        out OutCount,
                        out MessagesTokens,
                        Count,
                        MaxTokens,
                        WithTimestamp,
                        true,
                        true,
                        text => LanguageModel.ComputeTokenCount(text));

                // Ask for the Agent's response.
                string AgentName = FormatMessage(
                        Agent.Name, "", DateTimeOffset.Now, Agent.HasSenseOfTime, true).TrimEnd();
                // Ends the prompt with this Agent's timestamp and name prompt, so the model
                // continues as this Agent.
                ChatMessage += $"\n{AgentName}";

                result.Add(
                    new ChatMessageContent(
                        AuthorRole.User,
                        ChatMessage
                        )
                    );

            } else {
                int Count = Int32.MaxValue;
                int OutCount;
                bool WithTimestamp = Agent.HasSenseOfTime;

                var LastMessages = GetLastMessages(
                        out OutCount,
                        out MessagesTokens,
                        Count,
                        MaxTokens,
                        WithTimestamp,
                        false,
                        true,
                        true,
                        text => LanguageModel.ComputeTokenCount(text));

                foreach (var Message in LastMessages)
                {
                    switch (Message.AuthorRole)
                    {
                        // Observer messages are written as user lines starting with "* " and the
                        // author's name, so the model can tell them from the user's own words.
                        case Role.Observer:
                            result.Add(new ChatMessageContent(AuthorRole.User,
                                "* " + FormatMessage(
                                    Message.AuthorName,
                                    Message.Text,
                                    Message.Creation,
                                    false,
                                    true).TrimEnd()));
                            break;

                        case Role.Communicator:
                            result.Add(new ChatMessageContent(AuthorRole.User, Message.Text));
                            break;

                        case Role.Assistant:
                            result.Add(new ChatMessageContent(AuthorRole.Assistant, Message.Text));
                            break;
                    }
                }
            }
            return result;
        }

        private string EnforceStopSequences(string chatMessage, IList<string> stopSequences)
        {
            // Every sequence is checked against the text as it has already been cut. The earliest
            // match in the text wins, and only the last sequence that triggered is logged.
            string? triggeredStopSequence = null;

            foreach (string StopSequence in stopSequences)
            {
                if (chatMessage.Contains(StopSequence))
                {
                    // We've got a stop sequence. Cut at this point and replace
                    // the message.
                    chatMessage = chatMessage.Substring(0, chatMessage.IndexOf(StopSequence));
                    triggeredStopSequence = StopSequence;
                }
            }

            if (triggeredStopSequence != null)
            {
                // The language model failed at self regulating, so we're enforcing the stop
                // sequences.
                string Msg = "stop sequence enforced by the client: StopSequence='" + triggeredStopSequence + "'";
                AnotarLogger.Warn(Msg);
            }

            return chatMessage.TrimEnd();
        }

        /// <summary>
        /// Loops until nothing changes, because removing a timestamp can reveal a name prefix and
        /// the other way round. For example, "2023-07-11T13:36:08&gt; ZORM: Hi" becomes "Hi".
        /// </summary>
        static string CleanUpMessage(Agent Agent, string chatMessage)
        {
            chatMessage = chatMessage.Trim();

            string Before;
            bool Changed;
            do
            {
                Before = chatMessage;

                // Removes the timestamp formatting the Agent can resort to in case
                // its model - or its prompt - has specific references to time.
                // Eg: '2023-07-11T13:36:08> '
                if (Regex.IsMatch(chatMessage.Trim(), @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}> "))
                {
                    chatMessage = Regex.Replace(chatMessage, @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}> ", "").Trim();
                }

                // Removes Agent name at the beginning of the message.
                // Eg: 'ZORM: Salut le monde!'
                chatMessage = chatMessage.RemoveIfStartWith($"{Agent.Name}: ").Trim();

                Changed = (Before != chatMessage);
                if (Changed)
                {
                    // The logged part is the text before removal with the kept text taken out, so
                    // it shows only what was stripped.
                    string Msg = "cleaned up chat message: Removed='" + Before.Replace(chatMessage, "") + "'";
                    AnotarLogger.Warn(Msg);
                }

            } while (Changed);

            return chatMessage;
        }

        #endregion

        #region Process chat request

        public async Task<string> ProcessChatRequestAsync(
            Agent Agent,
            MessageDiagnosticData MessageDiagnosticData,
            PrepareAnswerResponse PrepareAnswer,
            ILanguageModel? DelegatedLanguageModel = null)
        {
            // Uses the delegated model when one is given, otherwise the model stored for this
            // Agent. Every budget, stop sequence and speed value below comes from this one model.
            var LanguageModel = DelegatedLanguageModel ?? _realmWrapper.Find(Agent.LanguageModelId);

            var MessagesTokens = 0;

            bool IsMultiAgent = (ChatRoom.Agents.Count > 1);
            // Same rule as NeedsAggregatedMessages. A timestamped or multi-agent chat is flattened
            // into one user message so that names and times can appear inline.
            bool AggregateMessages = (Agent.HasSenseOfTime || IsMultiAgent);
            var StopSequences = BuildStopSequences(Agent, AggregateMessages, LanguageModel);

            var ChatHistory = BuildChatHistory(
                LanguageModel,
                Agent,
                AggregateMessages,
                LanguageModel.MaxMessageTokens - Agent.ContextSize,
                out MessagesTokens);

            // Keep a backup of the unedited chat history (system prompt)
            IEnumerable<ChatMessageContent> OriginalChatHistory = new List<ChatMessageContent>(ChatHistory);

            if (PrepareAnswer.mustUseSearchPlugin)
            {
                // Insert the new context from semantic memory search results
                MessagesTokens += LanguageModel.ComputeTokenCount(PrepareAnswer.newContext);

                // We were instructed to add semantic memory to the agent's memory.
                ChatHistory = ChatHistory.Select(
                    x => new ChatMessageContent(x.Role, $"{PrepareAnswer.newContext}\n{x.Content}"));
            }

            var Prompt = BuildPrompt(ChatHistory);

            MessageDiagnosticData.ChatRoomName = ChatRoom.Name;
            MessageDiagnosticData.AgentName = Agent.Name;
            MessageDiagnosticData.ModelText = LanguageModel.ModelFile;
            MessageDiagnosticData.Date = DateTime.Now;
            MessageDiagnosticData.UserMessage = ChatRoom.Messages.Last().Text;
            MessageDiagnosticData.SystemPrompt = null;
            MessageDiagnosticData.ShortTermMemory = ChatHistory.Select(x => $"{x.Role}={x.Content}");
            MessageDiagnosticData.SemanticMemory = PrepareAnswer.semanticMemory;
            
            MessageDiagnosticData.LanguageModelName = LanguageModel.Name;
            MessageDiagnosticData.MessagesTokens = MessagesTokens;


            string ChatMessage = await LanguageModel
                .RequestCompletionAsync(
                    this,
                    Prompt,
                    MessageDiagnosticData,
                    StopSequences,
                    Agent.Name,
                    ChatRoom.Configuration.AddAspectRatioInstruction);

            // Cleanup runs before the stop sequences are enforced, so a leading timestamp or
            // "Name: " prefix is removed before the cut point is searched for.
            ChatMessage = CleanUpMessage(Agent, ChatMessage);

            // Sometimes, the model behaves badly and doesn't stop using the stop sequences we give it.
            // We have to enforce that ourselves.
            ChatMessage = EnforceStopSequences(ChatMessage, StopSequences);

            // Read before the reply is sent, so it inspects the message this Agent was answering,
            // not its own reply.
            var ReferredAgents = GetReferredAgentList(ChatRoom.Messages.Last());

            // Supposing we were in a multi-agent conversation, and the Agent before this one
            // said "LLM: Hello!", this Agent eventually answers by
            // "SOUL-E: LLM: Hello!". We want to remove the "SOUL-E:" prefix for a better user
            // experience.
            var ImpersonatedAgents =
                ChatRoom.Agents.Where(agent => ChatMessage.StartsWith(agent.Name + ":")).ToList();

            string AuthorName = Agent.Name;
            string Text = ChatMessage;

            if (ImpersonatedAgents.Count != 0)
            {
                var ImpersonatedAgent = ImpersonatedAgents.First();
                AuthorName = ImpersonatedAgent.Name;
                // The prefix removed has a space after the colon, but StartsWith above matched
                // without the space. "LLM:Hello" changes the author and keeps the prefix in the
                // text.
                Text = ChatMessage.RemoveIfStartWith($"{AuthorName}: ");
            }

            if (!Agent.HasChatMemory)
            {
                IEnumerable<ChatMessageContent> UpdatedChatHistory = OriginalChatHistory.Append(
                        new ChatMessageContent(AuthorRole.Assistant, Text));

                var NewPrompt = BuildPrompt(UpdatedChatHistory);

                MessageDiagnosticData.UpdatedChatHistory = UpdatedChatHistory.Select(x => x.Content);
                MessageDiagnosticData.UpdatedPrompt = NewPrompt;
            }

            // Indexing runs on a separate task but is awaited, so the reply is sent only after
            // indexing has finished.
            if (NeedsChatMemoryIndexation(Agent, true))
            {
                await Task.Factory.StartNew(() => _semanticMediaIndexer.IndexForSemanticSearch(
                    LanguageModel, Agent, AuthorName, Text));
            }

            bool WasSentByAgent = SendAgentMessage(AuthorName, Text);

            // A false result ends the turn here. No next Agent is scheduled and no background
            // information is built.
            if (WasSentByAgent == false)
            {
                // When the language model failed to produce a reasonable answer, it returns
                // an empty string. This allows the agents to drop the conversation before
                // some Agent spams the same message several times.

                return ChatMessage;
            }

            var AgentBackgroundInformationList = new List<string>();

            // Find out which Agent we're supposed to ask for an answer next.

            if (ChatRoom.Configuration.IsMultiUserEnabled)
            {
                // In multi-user mode a message that names Agents or asks a question hands control
                // back. No unprompted follow-up is scheduled.
                if (ReferredAgents.Count > 0)
                {
                    // We just send the message to Agents referred in
                    // the message, when we can.
                    return ChatMessage;
                }

                if (Text.Contains("?"))
                {
                    // There was a question mark in the message.
                    // Let it be now the duty of the user to direct
                    // the conversation if he wants to impersonate
                    // an Agent.

                    return ChatMessage;
                }
            }

            // The candidate excludes the author of the newest message, which is normally the reply
            // just sent, and excludes Agents already typing. The order is shuffled.
            var NextAgent = GetRandomAgentList(ChatRoom.Messages.Last()).FirstOrDefault();
            if ((NextAgent != null) && !NextAgent.IsTyping)
            {
                if (!ChatRoom.Configuration.IsMultiAgentConversationEnabled)
                {
                    // Only one Agent is required to answer.
                    return ChatMessage;
                }

                if (ChatRoom.Configuration.KeepAgentsMotivatedToTalk)
                {
                    AgentBackgroundInformationList.Add(
                            "You can talk again after they stop talking. It's your turn to speak!");
                }

                // Ask another Agent for an unprompted answer.

                var AgentDelaySeconds =
                        ComputeAgentDelay(LanguageModel.CharactersPerSecond, ChatMessage.Length, ChatRoom.Agents.Count);

                #pragma warning disable CS4014 // There's no await here, since the next agent has all the time needed.
                // Fire-and-forget. The timer callback runs on the UI scheduler after the delay,
                // and ProcessChatRequestAsync returns without waiting for it.
                Observable
                    .Timer(AgentDelaySeconds)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(async _ =>
                     {
                         // Only the Specialities "Marketing" and "Advertising" answer the previous
                         // message directly, and only within 10 minutes of the last user input.
                         var shouldAnswerPreviousMessage =
                         NextAgent.Speciality.Contains("Marketing")
                         || NextAgent.Speciality.Contains("Advertising");

                         // Skips the turn if this Agent has already posted the newest message
                         // during the delay, so it never answers itself.
                         if (ChatRoom.Messages.Last().AuthorId == NextAgent.Id)
                         {
                             return;
                         }

                         // Finds the most recent message written by the user in the Communicator
                         // role.
                         var UserInputs = ChatRoom
                             .Messages
                             .OrderByDescending(x => x.Creation)
                             .FirstOrDefault(x => x.AuthorRole == Role.Communicator);

                         if (UserInputs != null)
                         {
                             var TimeElapsed = DateTimeOffset.Now - UserInputs.Creation;
                             if (shouldAnswerPreviousMessage && (TimeElapsed < TimeSpan.FromMinutes(10.0f)))
                             {
                                 await ProcessChatRequestAsync(NextAgent, MessageDiagnosticData, PrepareAnswer);
                             }
                             else
                             {
                                 // If the event is refused because the room is paused, has no
                                 // Agents, or is in the 10-second loop guard, the chain stops and
                                 // the user speaks next.
                                 if (!await OnNewEventAsync(new Event { Creation = DateTimeOffset.Now }))
                                 {
                                     // No more event created on this loop,
                                     // time to let the user chat again.
                                     return;
                                 }

                                 // Resets the read flag before a fresh answer is prepared, so the
                                 // room waits for the Agents to read again.
                                 _realmWrapper.SafeWrite(() => {
                                     ChatRoom.AreAgentsFinishedReading = false;
                                 });

                                 var AnswerData = await PrepareAnswerAsync();

                                 await ProcessChatRequestAsync(NextAgent, MessageDiagnosticData, AnswerData);
                             }
                         }
                         else
                         {
                             // When there has never been user input, the current PrepareAnswer is
                             // reused without creating an event.
                             await ProcessChatRequestAsync(NextAgent, MessageDiagnosticData, PrepareAnswer);
                         }
                     });
                #pragma warning restore CS4014

                return ChatMessage;
            }
            else
            {
                if (ReferredAgents.Count > 0)
                {
                    // We just send the message to Agents referred in
                    // the message, when we can.
                    return ChatMessage;
                }
            }

            // One of these two branches always adds an entry, so the list is never empty below.
            // The empty check after them never returns early.
            if (ChatRoom.Configuration.KeepAgentsMotivatedToTalk)
            {
                AgentBackgroundInformationList.Add(
                        "You can talk again. It's your turn to speak. You can not say nothing.");
            }
            // We've exhausted the logic to find the next participant to the conversation.
            if (!ChatRoom.Configuration.KeepAgentsMotivatedToTalk)
            {
                AgentBackgroundInformationList.Add(
                        "You should simply say that there is nothing to talk about if there is nothing else to talk about."
                        );
            }

            if (!AgentBackgroundInformationList.Any())
            {
                // Don't ask for an answer, let the user talk again.
                return ChatMessage;
            }

            // We extend the conversation manually. The last message must be followed
            // by additional background information for the next agent to answer.

            #pragma warning disable CS4014 // There's no await here, since the next agent has all the time needed.
            _ = OnNewMessageAsync()
                .ContinueWith(async _ =>
                { // While the user is writing, prepare a new event for the agent.

                    if (!await OnNewEventAsync(new Event { Creation = DateTimeOffset.Now }))
                    {
                        // No more event created on this loop,
                        // time to let the user chat again.
                        return;
                    }

                    await Task.Delay(ComputeAgentDelay(LanguageModel.CharactersPerSecond, ChatMessage.Length, ChatRoom.Agents.Count));

                    _realmWrapper.SafeWrite(() => {
                        ChatRoom.AreAgentsFinishedReading = false;
                    });

                    var AnswerData = await PrepareAnswerAsync();

                    // Recursion through ProcessChatRequestAsync keeps the loop going. It is
                    // bounded only by OnNewEventAsync refusing events.
                    await ProcessChatRequestAsync(Agent, MessageDiagnosticData, AnswerData);
                });
            #pragma warning restore CS4014

            return ChatMessage;
        }


        private async Task OnNewMessageAsync()
        {
            foreach (var Agent in ChatRoom.Agents)
            {
                // Clears every typing flag before the next Agent is asked, so none of them is
                // filtered out as busy.
                Agent.IsTyping = false;
            }

            ChatRoom.IsRenamed = false;

            // Delay the agent we're going to solicit especially to avoid two agents start writing simultaneously.

            await Task.Delay(TimeSpan.FromSeconds(3));
        }

        private async Task<bool> OnNewEventAsync(Event Event)
        {
            if (ChatRoom.IsPaused || !ChatRoom.Agents.Any())
            {
                // If there is no other Agent to ask, or if the system is in pause mode, the message
                // must be emitted by the user.
                return false;
            }

            // Refuses a new event when the last one is under 10 seconds old and no user message
            // came after it. This stops Agents from talking in an endless loop.
            if ((ChatRoom.LastEvent != null)
                &&
                // Having an event each turn with no user messages would let the Agent
                // speak forever. We need to avoid this perpetual motion from happening.
                (
                    (Event.Creation - ChatRoom.LastEvent.Creation) < TimeSpan.FromSeconds(10)
                    && ChatRoom.IsLastMessageFromUser == false
                )
                )
            {
                return false;
            }

            // The event is recorded only after the guard passes, so LastEvent moves forward only
            // for accepted events.
            await _realmWrapper.SafeWriteAsync(() =>
            {
                ChatRoom.PlaceHolderText = string.Empty;
                ChatRoom.Events.Add(Event);
            });

            return true;
        }

        private string FormatMessage(
            string AuthorName,
            string Text,
            DateTimeOffset Creation,
            bool WithTimestamp,
            bool WithName)
        {
            var Result = string.Empty;

            if (WithTimestamp)
            {
                // Same pattern as the one CleanUpMessage removes, so an echoed timestamp can be
                // stripped from replies. Times are converted to local time first.
                Result += $"{Creation.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss")}> ";
            }

            if (WithName)
            {
                Result += $"{AuthorName}: ";
            }

            Result += Text;

            return Result;
        }


        private List<Message> GetLastMessages(
            out int MessageCount,
            out int CharacterCount,
            int MaxMessages = int.MaxValue,
            int MaxCharacters = int.MaxValue,
            bool WithTimestamps = false,
            bool WithNames = false,
            bool WithAllPinned = false,
            bool WithEvents = true,
            Func<string, int>? Tokenizer = null)
        {
            MessageCount = 0;
            CharacterCount = 0;

            var result = new List<Message>();

            // Without events, only messages with a non-empty author id are kept.
            var CandidateMessages = WithEvents ?
                Messages : Messages.Where(x => x.AuthorId != ObjectId.Empty);

            int PinnedCount = 0;

            // Pinned messages are added first, so they take budget ahead of recent ones. They can
            // be added a second time by the recency loop below.
            if (WithAllPinned)
            {
                foreach (var Message in
                    CandidateMessages
                        .Where(x => x.IsPinned == true))

                {
                    if (!AddMessage(Message, ref MessageCount, ref CharacterCount,
                        MaxMessages, MaxCharacters, WithTimestamps, WithNames, Tokenizer, result))
                    {
                        break;
                    }

                    PinnedCount++;
                }
            }

            // Walks newest to oldest and stops at the first message that breaks a limit. The
            // history is therefore a contiguous recent run, plus any pins.
            foreach (var Message in CandidateMessages.OrderByDescending(x => x.Creation))
            {
                if (!AddMessage(Message, ref MessageCount, ref CharacterCount,
                    MaxMessages, MaxCharacters, WithTimestamps, WithNames, Tokenizer, result))
                {
                    break;
                }
            }

            // AddMessage inserts at the front, which already gives chronological order when there
            // are no pins. Pins break that order, so the list is sorted.
            if (WithAllPinned && PinnedCount > 0)
            {
                result.Sort((x, y) => x.Creation.CompareTo(y.Creation));
            }

            return result;
        }

        /// <summary>
        /// Adds one message if both limits still hold and reports whether it fit. Returning false
        /// ends the caller's loop.
        /// </summary>
        private bool AddMessage(
            Message Message,
            ref int MessageCount,
            ref int CharacterCount,
            int MaxMessages,
            int MaxCharacters,
            bool WithTimestamps,
            bool WithNames,
            Func<string, int>? Tokenizer,
            List<Message> result)
        {
            if (MessageCount >= MaxMessages)
            {
                return false;
            }

            var Text = FormatMessage(
                Message.AuthorName, Message.Text, Message.Creation, WithTimestamps, WithNames) + "\n";

            // compute the number of tokens.
            var count = (Tokenizer == null ? Text.Length : Tokenizer(Text));

            // A single message larger than the whole budget stops collection, even when the result
            // is still empty.
            if (CharacterCount + count > MaxCharacters)
            {
                return false;
            }

            result.Insert(0, Message);

            MessageCount++;
            CharacterCount += count;

            return true;
        }



        async Task OnParticipantAddedAsync(Agent Agent)
        {
            await AddSystemMessageAsync($"{Agent.Name} joined the conversation", "Chat Room");
        }

        async Task OnParticipantRemovedAsync(Agent Agent)
        {
            await AddSystemMessageAsync($"{Agent.Name} left the conversation", "Chat Room");
        }

        bool NeedsPrepareAnswer(Agent Agent)
        {
            return (Agent.HasChatMemory
                || (GetAllowedMemoryCollections(Agent).Count() > 0));
        }

        private async Task<PrepareAnswerResponse> PrepareAnswerAsync()
        {
            // The search plugin is used if any Agent in the room has chat memory or semantic
            // search filters, not only the Agent that answers.
            bool MustUseSearchPlugin = ChatRoom.Agents.Select(
                x => x.HasChatMemory
                || ((x.SemanticSearchFilters).Count() > 0)).Aggregate(false, (a, b) => a || b);

            string NewContext = string.Empty;
            string semanticMemory = string.Empty;

            if (MustUseSearchPlugin)
            {
                // Orders by Creation, so the newest message by time is used for recall rather than
                // the last stored one.
                var LastMessage = ChatRoom.Messages.OrderBy(x => x.Creation).Last().Text;

                var Result = await ChatRoom.Plugins[SemanticMediaIndexer.SpeciesName]["RecallAsMemory"]
                    .InvokeAsync(LastMessage);

                // Recalled text is kept only when the plugin returns a string. Otherwise
                // NewContext stays empty.
                if (Result.ValueType == typeof(string))
                {
                    NewContext = (string)Result.GetValue(typeof(string));
                }

                if (ChatRoom.LastSearchResult != null)
                {
                    int messageCount;
                    (messageCount, semanticMemory) = await PopulatePromptWithFilteredMemories(
                        ChatRoom.LastSearchResult, tokenCount: 0);
                    // Filtered memories from the last search come before the recalled text.
                    NewContext = $"{semanticMemory}\n{NewContext}";
                }
            }

            return new PrepareAnswerResponse(MustUseSearchPlugin, NewContext, semanticMemory);
        }

        private IList<Agent> GetReferredAgentList(Message Message)
        {
            if (ChatRoom.Agents.Count == 0)
            {
                return new List<Agent>();
            }

            var ReferredAgents = ChatRoom.Agents
                    .Where(a => a.Name != Message.AuthorName)
                    .ToList();

            if(!ReferredAgents.Any())
            {
                return new List<Agent>();
            }

            // An Agent counts as referred when its name appears anywhere in the text, by plain
            // substring match, and it is not typing. The author is excluded.
            return ReferredAgents.Where(a => Message.Text.Contains(a.Name) && !a.IsTyping).ToList();
        }

        private Agent? GetImpersonatedAgent(Agent Agent, string Response)
        {
            // Another Agent of the chat room whose name prefixes the response.
            return ChatRoom.Agents
                    .Where(agent => agent != Agent)
                    .ToList()
                    .Where(agent => Response.StartsWith(agent.Name + ":"))
                    .FirstOrDefault();
        }

        private IList<Agent> GetRandomAgentList(Message Message)
        {
            // Pick a random Agent to speak after the previous
            // Agent said something.

            if (ChatRoom.Agents.Count == 0)
            {
                return new List<Agent>();
            }

            var OtherAgentsThanLast = ChatRoom.Agents
                    .Where(a => a.Name != Message.AuthorName)
                    .ToList();

            if(!OtherAgentsThanLast.Any())
            {
                return new List<Agent>();
            }

            // Agents are excluded by name, so two Agents sharing a name are both skipped.
            return OtherAgentsThanLast.Where(a => !a.IsTyping).ToList().Shuffle();
        }

        private TimeSpan ComputeAgentDelay(float AgentSpeed, int NumberOfCharacters, int AgentCount)
        {
            // No delay when delays are off, or when one-on-one delays are off and at most one
            // Agent is present.
            if (!ChatRoom.Configuration.DelayAgentResponse
                ||
                (ChatRoom.Configuration.DontDelayOneOnOne && AgentCount <= 1))
            {
                return TimeSpan.Zero;
            }
            // Float division, so fractional seconds are kept. A speed of zero gives infinity,
            // which FromSeconds rejects.
            return TimeSpan.FromSeconds(NumberOfCharacters / AgentSpeed);
        }

        #endregion

        #region IDisposable

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _isInitialized = false;

                    _inputSubscription.Dispose();
                    _agentsFinishedReadingSubscription.Dispose();
                    _messagesSubscription.Dispose();
                    _agentsSubscription.Dispose();
                    _eventsSubscription.Dispose();
                    _chatRoomNameSubscription.Dispose();
                    _chatRoomPausedSubscription.Dispose();
                    _isSelectedSubscription.Dispose();

                    Name?.Dispose();
                    IsFavorite?.Dispose();
                    IsActiveInBackground?.Dispose();
                    IsConfidential?.Dispose();
                }

                disposedValue = true;
            }
        }

        #endregion
    }
}
