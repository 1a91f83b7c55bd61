/*
 * Builds the prompt for one agent's turn and cleans up the reply that comes back. BuildChatHistory
 * chooses between two forms, as NeedsAggregatedMessages decides. In the aggregated form the whole
 * room goes into one user message that ends with the agent's own name prefix. In the other form,
 * the recent messages that GetLastMessages picks under a token budget become role-tagged entries.
 * BuildStopSequences yields the line starts that mark a new speaker in the aggregated form;
 * EnforceStopSequences cuts a reply at them, and CleanUpMessage strips repeated timestamp or name
 * prefixes. Other helpers choose which agents answer next and how long to delay, and Dispose
 * releases the subscriptions and disposable properties.
 */
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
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
using ReactiveUI.SourceGenerators;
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

        /// <summary>
        /// Static, so every instance shares it; it records warnings whenever a reply has to be cut
        /// or cleaned.
        /// </summary>
        static NLog.Logger AnotarLogger = LogManager.GetLogger($"Evtanix.DesktopAssistant.Client.Gui.Wrappers.ChatRoomWrapper");

        #endregion

        #region Find messages and format them

        /// <summary>
        /// Stop sequences are line starts that mark a new speaker in the aggregated text, so the
        /// model stops before writing another turn. For example, agents A and B, user U and a past
        /// speaker C give "\nA:", "\nB:", "\nU:", "\nC:". The language model's own stop sequences
        /// are added in every case.
        /// </summary>
        IList<string> BuildStopSequences(
            Agent Agent,
            bool AggregateMessages,
            ILanguageModel LanguageModel)
        {
            var result = new List<string>();

            if (AggregateMessages)
            {
                if (Agent.HasSenseOfTime)
                {
                    // With a sense of time, every aggregated line starts with a timestamp, so a
                    // new line beginning with the current year and a dash is taken as the next
                    // message.
                    var Year = DateTime.Now.Year.ToString();
                    result.Add($"\n{Year}-");
                }
                else
                {
                    var Participants = 
                        ChatRoom.Agents.Select(a => a.Name)
                        .Append(_realmWrapper.CurrentUser.Name);

                    var Speakers = 
                            Messages
                            .AsEnumerable()
                            .Select(m => m.AuthorName)
                            .Distinct();

                    // Union drops duplicates, so a participant who has also spoken is listed once;
                    // past speakers who have left are still included.
                    var StopSequences =
                            Participants
                            .Union(Speakers);

                    result.AddRange(StopSequences.Select(n => $"\n{n}:"));
                }
            }

            if (LanguageModel.StopSequences != null)
            {
                result.AddRange(LanguageModel.StopSequences);
            }

            return result;
        }

        /// <summary>
        /// Aggregation is needed because the role-based path passes human and agent text without
        /// names or timestamps, so neither time nor several agents could be told apart.
        /// </summary>
        bool NeedsAggregatedMessages(Agent Agent, bool IsMultiAgent)
        {
            return (Agent.HasSenseOfTime || IsMultiAgent);
        }

        /// <summary>
        /// MessagesTokens reports how many tokens the chosen messages used, measured with the
        /// model's own tokenizer.
        /// </summary>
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
                // No message-count limit here; only MaxTokens bounds the history.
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
                // Ends the text with the agent's prefix on a new line, such as "Bot:" or
                // "<timestamp>> Bot:", so the model's continuation is that agent's reply.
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

                // Names are left out and pinned messages are always included. Event messages,
                // which have an empty author id, are kept.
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
                    // Messages with any other role value add nothing to the history.
                    switch (Message.AuthorRole)
                    {
                        // System messages are written as user lines starting with "* " and the
                        // author's name, so the model can tell them from the user's own words.
                        case Role.System:
                            result.Add(new ChatMessageContent(AuthorRole.User,
                                "* " + FormatMessage(
                                    Message.AuthorName,
                                    Message.Text,
                                    Message.Creation,
                                    false,
                                    true).TrimEnd()));
                            break;

                        case Role.Human:
                            result.Add(new ChatMessageContent(AuthorRole.User, Message.Text));
                            break;

                        case Role.Agent:
                            result.Add(new ChatMessageContent(AuthorRole.Assistant, Message.Text));
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each stop sequence is tested against the text already cut by the earlier ones, so the
        /// result ends at the earliest match of any of them. For example, "Hi\nU: x\nA: y" with
        /// ["\nA:", "\nU:"] becomes "Hi\nU: x" and then "Hi". The log names the last sequence that
        /// matched.
        /// </summary>
        private string EnforceStopSequences(string chatMessage, IList<string> stopSequences)
        {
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
        /// The loop repeats until a pass changes nothing, because a model may stack prefixes. For
        /// example, "&lt;timestamp&gt;&gt; Bot: &lt;timestamp&gt;&gt; Bot: Hello" needs two passes
        /// to become "Hello". The log shows the removed text when the remaining text is found
        /// inside the original.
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
                    string Msg = "cleaned up chat message: Removed='" + Before.Replace(chatMessage, "") + "'";
                    AnotarLogger.Warn(Msg);
                }

            } while (Changed);

            return chatMessage;
        }

        #endregion

        #region Process chat request

        /// <summary>
        /// Produces "yyyy-MM-ddTHH:mm:ss&gt; Name: Text" in local time, with each prefix optional.
        /// CleanUpMessage's pattern and the year stop sequence both rely on this layout.
        /// </summary>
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
                Result += $"{Creation.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss")}> ";
            }

            if (WithName)
            {
                Result += $"{AuthorName}: ";
            }

            Result += Text;

            return Result;
        }


        /// <summary>
        /// Returns messages in chronological order within two limits: a message count and a size.
        /// The size is counted in tokens when Tokenizer is given and in characters otherwise.
        /// Newest messages are tried first, and the walk stops at the first one that does not fit,
        /// so older, smaller messages are not tried.
        /// </summary>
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

            var CandidateMessages = WithEvents ?
                Messages : Messages.Where(x => x.AuthorId != ObjectId.Empty);

            int PinnedCount = 0;

            // Pinned messages are added first, so they take budget ahead of recent ones; the recency
            // loop below then skips them.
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

            // Walking newest first, with AddMessage inserting each at the front, leaves the list
            // oldest first when no pinned messages were added.
            foreach (var Message in CandidateMessages.Where(x => !WithAllPinned || !x.IsPinned).OrderByDescending(x => x.Creation))
            {
                if (!AddMessage(Message, ref MessageCount, ref CharacterCount,
                    MaxMessages, MaxCharacters, WithTimestamps, WithNames, Tokenizer, result))
                {
                    break;
                }
            }

            // Pinned messages sit in front of the recent ones, in reverse order, so the list is
            // sorted by creation time once any of them was added.
            if (WithAllPinned && PinnedCount > 0)
            {
                result.Sort((x, y) => x.Creation.CompareTo(y.Creation));
            }

            return result;
        }

        /// <summary>
        /// Measures the formatted text plus a newline, just as it would appear in the prompt. The
        /// message is refused when the count limit is reached or when it would go over the size
        /// budget. For example, with a budget of 10, 6 already used and "Hello\n" costing 6, the
        /// total would be 12, so it returns false and adds nothing.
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

            if (CharacterCount + count > MaxCharacters)
            {
                return false;
            }

            result.Insert(0, Message);

            MessageCount++;
            CharacterCount += count;

            return true;
        }



        /// <summary>
        /// Join and leave notices are posted as system messages under the author name "Chat Room".
        /// </summary>
        async Task OnParticipantAddedAsync(Agent Agent)
        {
            await AddSystemMessageAsync($"{Agent.Name} joined the conversation", "Chat Room");
        }

        async Task OnParticipantRemovedAsync(Agent Agent)
        {
            await AddSystemMessageAsync($"{Agent.Name} left the conversation", "Chat Room");
        }

        /// <summary>
        /// Extra preparation is needed only when the agent has chat memory or at least one allowed
        /// memory collection.
        /// </summary>
        bool NeedsPrepareAnswer(Agent Agent)
        {
            return (Agent.HasChatMemory
                || (GetAllowedMemoryCollections(Agent).Count() > 0));
        }

        /// <summary>
        /// Returns the agents other than the author whose name appears anywhere in the message
        /// text, leaving out those currently typing. An empty room, or one whose only agent is the
        /// author, gives an empty list.
        /// </summary>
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

            return ReferredAgents.Where(a => Message.Text.Contains(a.Name) && !a.IsTyping).ToList();
        }

        /// <summary>
        /// Finds another agent whose name and a colon begin the response. It returns null when
        /// there is none, and the first match in room order when several match.
        /// </summary>
        private Agent? GetImpersonatedAgent(Agent Agent, string Response)
        {
            // Another Agent of the chat room whose name prefixes the response.
            return ChatRoom.Agents
                    .Where(agent => agent != Agent)
                    .ToList()
                    .Where(agent => Response.StartsWith(agent.Name + ":"))
                    .FirstOrDefault();
        }

        /// <summary>
        /// Candidates are every agent except the last author, minus those currently typing; their
        /// order comes from the Shuffle extension.
        /// </summary>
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

            return OtherAgentsThanLast.Where(a => !a.IsTyping).ToList().Shuffle();
        }

        /// <summary>
        /// The delay in seconds is characters divided by speed; for example, 200 characters at
        /// speed 20 give 10 seconds. It is zero when delays are off, or when one-on-one chats are
        /// exempt and at most one agent takes part.
        /// </summary>
        private TimeSpan ComputeAgentDelay(float AgentSpeed, int NumberOfCharacters, int AgentCount)
        {
            if (!ChatRoom.Configuration.DelayAgentResponse
                ||
                (ChatRoom.Configuration.DontDelayOneOnOne && AgentCount <= 1))
            {
                return TimeSpan.Zero;
            }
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

        /// <summary>
        /// disposedValue makes repeated calls do nothing. _isInitialized is cleared before the
        /// subscriptions are released. The four properties are disposed only when not null.
        /// </summary>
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
