/*
 * Stores chat messages in Realm and assembles the text blocks that go into a language model
 * prompt: the chat transcript, a JSON context block, document snippets, past-conversation
 * snippets, tool-call results and the list of tools. Each prompt builder takes a
 * MessageDiagnosticData and first resets its own field on it. It then fills that field with what
 * it actually put into the text, so the diagnostics match the prompt. Adding a message always
 * prunes old messages first, writes the new one together with the room's activity and unread
 * state, and may start a background summary. ChatRoom and _realmWrapper are the state shared by
 * all of these steps.
 */
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.ExtensionMethods;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Json.DiagnosticData;
using Realms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Uno.Extensions;
using static System.Net.Mime.MediaTypeNames;
using DynamicData;
using System.Net.WebSockets;
using System.Reactive.Subjects;
using Realms.Schema;
using NLog.Fluent;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.ChatCompletion;
using EmojiCSharp;
using ReactiveUI;
using System.Reactive.Concurrency;
using EnumsNET;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers;

public partial class ChatRoomWrapper : IDisposable, INotifyPropertyChanged
{
    public string GetChatAsString(out int MessageCount, out int CharacterCount, int MaxMessages = int.MaxValue, int MaxCharacters = int.MaxValue, bool WithTimestamps = false, bool WithAllPinned = false, bool WithEvents = true, Func<string, int> Tokenizer = null)
    {
        // The helper is asked for messages without names because the name is added here by
        // FormatMessage with WithName: true. The two out counts are exactly what GetLastMessages
        // reports for the chosen limits.
        var messages = GetLastMessages(out MessageCount, out CharacterCount, MaxMessages, MaxCharacters, WithTimestamps, WithNames: false, WithAllPinned: WithAllPinned, WithEvents: WithEvents, Tokenizer);
        var chatAsString = new StringBuilder();
        foreach (var message in messages)
        {
            var messageAsString = FormatMessage(message.AuthorName, message.Text, message.Creation, WithTimestamps, WithName: true);
            chatAsString.AppendLine(messageAsString);
        }
        // TrimEnd removes the newline that AppendLine leaves after the last message, and returns
        // an empty string when no messages were selected.
        return chatAsString.ToString().TrimEnd();
    }

    private string GetFirstEmojiOrDefault(string Input, string Default)
    {
        // The emoji table is loaded lazily on first use, so the parser below has data to match
        // against.
        if (EmojiManager.Emojis == null)
        {
            EmojiManager.Init();
        }

        var sequences = EmojiParser.ExtractEmojis(Input, 1);
        var emojiResult = sequences.FirstOrDefault();

        if (emojiResult == null)
        {
            return Default;
        }        

        // When the emoji carries a Fitzpatrick skin-tone modifier, GetUnicode returns the sequence
        // with that tone applied; otherwise the base emoji is returned.
        if (emojiResult.Fitzpatrick == null)
        {
            return emojiResult.Emoji.Unicode;
        }

        return emojiResult.Emoji.GetUnicode(emojiResult.Fitzpatrick);
    }

    private string CleanUpSummary(string Summary)
    {
        // There may be a line before or after the summary, like "Factlist:" or "Summary:"
        var cleanedSummary = Summary.Trim();
        var firstLine = cleanedSummary.FirstLine();
        var bannedStrings = new[]
        {
            "fact list",
            "factlist",
            "facts",
            "key facts",
            "summary",
        };
        // The test is a case-insensitive substring match on the first line only, so a line such as
        // "Here are the key facts:" is dropped in full. For example, "Summary:\nAlice likes tea"
        // becomes "Alice likes tea".
        var containsBadString = bannedStrings.Any(x => firstLine.ToLower().Contains(x));
        if (containsBadString)
        {
            cleanedSummary = cleanedSummary.Substring(firstLine.Length).TrimStart();
        }
        return cleanedSummary;
    }

    /// <summary>
    /// Pinned messages are never removed here. A message that is both older than MaxDays and among
    /// the oldest over MaxMessages is removed once. MaxDays or MaxMessages of zero or less turns
    /// that rule off.
    /// </summary>
    private void DeleteOldMessages(int NewMessageCount = 0)
    {
        var oldMessages = new List<Message>();
        if (ChatRoom.Configuration.MaxDays > 0)
        {
            var limit = DateTimeOffset.UtcNow.AddDays(-ChatRoom.Configuration.MaxDays);
            // Messages exactly at the limit are kept because the comparison is strict.
            oldMessages.AddRange(Messages.Where(x => x.Creation < limit && !x.IsPinned));            
        }
        if (ChatRoom.Configuration.MaxMessages > 0)
        {
            var messages = Messages.Where(x => !x.IsPinned);
            // The count is one higher than needed to stay within MaxMessages, which leaves room
            // for the message about to be added. For example, with 10 unpinned messages and
            // MaxMessages 10, n = 10 + 1 - 10 = 1, so the first unpinned message in the order
            // Messages yields is removed. With 5 messages, n clamps to 0.
            int n = Math.Max(messages.Count() + 1 - (int)ChatRoom.Configuration.MaxMessages, 0);
            for (int i = 0; i < n; i++)
            {
                oldMessages.Add(messages.ElementAt(i));
            }
        }
        if (oldMessages.Count > 0)
        {
            var logMessage = $"deleting old messages from chat room: {nameof(ChatRoom)}.{nameof(ChatRoom.Id)}='{ChatRoom.Id}', count='{oldMessages.Count}'";
            AnotarLogger.Info(logMessage);
            // Distinct keeps a message picked by both rules from being removed twice. Each removal
            // runs in its own write transaction.
            foreach (var message in oldMessages.Distinct())
            {
                _realmWrapper.Write(realm =>
                {
                    realm.Remove(message);
                });
            }
        }
    }

    private async Task AddMessageAsync(string Text, string AuthorName, ObjectId AuthorId = default, Role AuthorRole = Role.System, ObjectId? AuthorAvatarId = null, MessageDiagnosticData DiagnosticData = null)
    {
        // Pruning runs before the insert, so the new message is never among those removed.
        DeleteOldMessages(NewMessageCount: 1);

        // One timestamp is used for both the message's Creation and the room's LastActivity, so
        // the two always match.
        var time = DateTimeOffset.UtcNow;
        Message message = null;
        _realmWrapper.Write(realm =>
        {
            // The room is looked up by Id inside the write, so the new message links to the room
            // object from the realm being written.
            var chatRoom = realm.Find<ChatRoom>(ChatRoom.Id);
            message = realm.Add(new Message
            {
                ChatRoom = chatRoom,
                AuthorId = AuthorId,
                AuthorName = AuthorName,
                AuthorRole = AuthorRole,
                Creation = time,
                Text = Text,
                AuthorAvatarId = AuthorAvatarId,
                DiagnosticData = DiagnosticData == null ? null : JsonHelper.Serialize(DiagnosticData, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new Core.Json.ContractResolver.MessageDiagnosticDataResolver() })
            });

            chatRoom.LastActivity = time;
            // Unread messages are counted only while this room is not the selected one.
            if (!IsSelected) chatRoom.UnreadMessages++;
        });
        // After every CHAT_SUMMARIZATION_FREQUENCY messages added through this wrapper the summary
        // is updated without being awaited; a failure is only logged.
        if (ChatRoom.Configuration.AutoSummarize && ++_addedMessageCount % Constants.CHAT_SUMMARIZATION_FREQUENCY == 0)
        {
            _ = UpdateSummaryAsync().ContinueWith(t => AnotarLogger.Error(t.Exception, "Automatic summarization failed"), TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    private async Task AddSystemMessageAsync(string Text, string SystemName = "System")
    {
        // System messages get the default author id, Role.System and no avatar.
        await AddMessageAsync(Text, SystemName);
    }

    private async Task AddHumanMessageAsync(string Text, Core.Data.User Author)
    {
        await AddMessageAsync(Text, Author.Name, Author.Id, Role.Human, Author.AvatarId);
    }

    private async Task AddAgentMessageAsync(string Text, Agent Author, MessageDiagnosticData DiagnosticData = null)
    {
        await AddMessageAsync(Text, Author.Name, Author.Id, Role.Agent, Author.AvatarId, DiagnosticData);
    }

    private string BuildContext(Agent Agent, MessageDiagnosticData DiagnosticData)
    {
        DiagnosticData.Context = null;
        // Subscriptions from the agent and from the room are merged, and a subscription named by
        // both is used once.
        var subscriptions = Agent.ContextSubscriptions.Concat(ChatRoom.Configuration.ContextSubscriptions).Distinct();
        var contextCollection = _contextAggregator.GetContextCollection(subscriptions, ChatRoom.Id);
        if (Agent.HasSenseOfSelf)
        {
            contextCollection[Agent.Name] = JsonHelper.Serialize(new AgentSelfContext(Agent));
        }
        // The current conversation is always included, while the agent's self-description and the
        // user description depend on HasSenseOfSelf and KnowsUser.
        contextCollection["CurrentConversation"] = JsonHelper.Serialize(new ChatContext(ChatRoom, _realmWrapper.CurrentUser));
        if (Agent.KnowsUser)
        {
            contextCollection[_realmWrapper.CurrentUser.Name] = JsonHelper.Serialize(new UserContext(_realmWrapper.CurrentUser));
        }
        // The diagnostics keep the structured context, and the prompt gets the same data as
        // compacted JSON.
        DiagnosticData.Context = contextCollection.ToObject();
        var context = contextCollection.ToJson();
        context = JsonHelper.Compact(context);
        // If the compacted JSON is empty, no heading is emitted, so the prompt holds no empty data
        // section.
        if (string.IsNullOrEmpty(context))
        {
            return string.Empty;
        }
        return "# The following data is public, you are encouraged to use it:\n\n" + MarkdownHelper.CodeBlock(context, "json") + "\n";
    }

    private IEnumerable<string> GetAllowedMemoryCollections(Agent Agent)
    {
        var collections = Agent.AllowedDocumentPaths.Concat(ChatRoom.Configuration.AllowedDocumentPaths).Distinct().ToList();
        // The current room's sandbox path is always searchable, whatever the agent's settings.
        collections.Add(AppUtils.GetSandboxedFileSystemPath(ChatRoom.Id.ToString()));
        if (Agent.HasChatMemory)
        {
            // The archived and same-room filter runs before AsEnumerable, and the confidentiality
            // check runs on the objects afterwards. Confidential and archived rooms never
            // contribute memories.
            foreach (var otherChatRoom in Agent.ChatRooms.Where(x => !x.IsArchived && x.Id != ChatRoom.Id).AsEnumerable().Where(x => !x.Configuration.IsConfidential))
            {
                collections.Add(AppUtils.GetSandboxedFileSystemPath(otherChatRoom.Id.ToString()));
            }
        }        
        // Each path is expanded into its collection and document ids, with duplicates removed
        // across paths.
        var collectionsAndDocuments = collections.SelectMany(x => _documentRepository.GetAllCollections(x)).Distinct().ToList();
        var supportedMediaTypes = new List<MediaType>()
        {
            MediaType.Text,
            MediaType.Code
        };
        if (Agent.CanHear)
        {
            supportedMediaTypes.Add(MediaType.Audio);
        }
        if (Agent.CanSee)
        {
            supportedMediaTypes.Add(MediaType.Image);
        }
        // Ids with no media record are dropped. Text and Code are always allowed, Audio only when
        // the agent CanHear, Image only when it CanSee.
        var supportedMedia = collectionsAndDocuments.Where(id =>
        {
            var media = _realmWrapper.FindMedia(id);
            if (media == null)
            {
                return false;
            }
            return supportedMediaTypes.Contains(media.Type);
        });
        return supportedMedia.ToList();
    }

    private async Task<string> BuildDocumentMemoryAsync(Agent Agent, string SemanticSearchQuery, MessageDiagnosticData DiagnosticData, ILanguageModel LanguageModel, int MaxTokens)
    {
        DiagnosticData.DocumentMemories = null;
        var collections = GetAllowedMemoryCollections(Agent);
        var totalTokens = 0;
        var memory = new StringBuilder();
        var memorySnippets = await _documentRepository.GetMemorySnippetsAsync(SemanticSearchQuery, collections, LanguageModel);
        if (memorySnippets.Count > 0)
        {
            // The heading and the diagnostics object are created whenever any snippet is returned,
            // even if none of them fits the budget.
            memory.AppendLine($"# Other memories your user put in your memory:");
            DiagnosticData.DocumentMemories = new DocumentMemories(SemanticSearchQuery);
            foreach (var memorySnippet in memorySnippets)
            {
                // Snippets are taken in the order returned, and the loop stops at the first one
                // that would exceed the budget, even if later ones are smaller. With MaxTokens 100
                // and snippets of 60, 50 and 10 tokens, only the first is used.
                if (totalTokens + memorySnippet.TokenCount > MaxTokens)
                {
                    break;
                }
                if (memorySnippet.Description != null)
                {
                    memory.AppendLine(memorySnippet.Description + " has this as one of its sections: ");
                }
                memory.AppendLine("```");
                memory.AppendLine(memorySnippet.Text);
                memory.AppendLine("```");
                DiagnosticData.DocumentMemories.Results.Add(new DocumentMemory(memorySnippet.Text, memorySnippet.Description));
                totalTokens += memorySnippet.TokenCount;
            }
        }
        return memory.ToString();
    }

    private string BuildChatMemory(Agent Agent, IEnumerable<string> FullTextSearchQuery, MessageDiagnosticData DiagnosticData, ILanguageModel LanguageModel, int MaxTokens)
    {
        DiagnosticData.ChatMemories = null;
        // The query words are joined, sanitized and split again into single terms. Their order
        // matters because ComputeMessageRelevance weights earlier terms more.
        var fullTextSearchQuery = RealmHelper.SanitizeFullTextSearchQuery(string.Join(" ", FullTextSearchQuery), true).Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        var messageBag = Enumerable.Empty<Message>().AsQueryable();
        foreach (var chatRoom in Agent.ChatRooms.Where(x => !x.IsArchived).AsEnumerable().Where(x => !x.Configuration.IsConfidential))
        {
            if (chatRoom.Id != ChatRoom.Id) // exclude the current chat room
            {
                foreach (var query in fullTextSearchQuery)
                {
                    // A message from another room qualifies if its author name equals a term or
                    // its text contains a term, ignoring case. The results of all terms and rooms
                    // are unioned.
                    messageBag = messageBag.Union(chatRoom.Messages.Where(m => m.AuthorName == query || m.Text.Contains(query, StringComparison.InvariantCultureIgnoreCase)));
                }
            }
        }
        messageBag.ToList();
        var messageBagSize = Math.Min(1000, messageBag.Count());
        // Up to the 1000 newest candidates are scored. Those under 0.3 are dropped, and the 100
        // highest are kept, best first.
        var mostRelevantMessages = messageBag.OrderByDescending(m => m.Creation)
                                            .Take(messageBagSize) // limit the number of messages to avoid performance issues
                                            .Select(m => new
                                            {
                                                Message = m,
                                                Relevance = ComputeMessageRelevance(m, fullTextSearchQuery)
                                            })
                                            .Where(m => m.Relevance >= 0.3) // ignore messages with low relevance
                                            .ToList()
                                            .OrderByDescending(m => m.Relevance)
                                            .Take(100) // don't overload the prompt
                                            .Select(m => m.Message)
                                            .ToList();
        var messageCount = mostRelevantMessages.Count();
        if (messageCount == 0)
        {
            return string.Empty;
        }
        var tokens = 0;
        // The running total includes the message being tested, so the message that brings it to
        // MaxTokens or beyond is left out. With MaxTokens 100 and messages of 40, 40 and 30
        // tokens, the totals are 40, 80 and 110, so two messages are kept.
        mostRelevantMessages = mostRelevantMessages.TakeWhile(message =>
        {
            var messageTokenCount = LanguageModel.ComputeTokenCount(message.Text);
            tokens += messageTokenCount;
            return tokens < MaxTokens;
        }).ToList();
        var mostRelevantMessageCount = mostRelevantMessages.Count();
        var chatMemoriesAsJson = string.Empty;
        if (mostRelevantMessageCount > 0)
        {
            chatMemoriesAsJson = "# Memories of past conversations:\n";
            DiagnosticData.ChatMemories = new ChatMemories(string.Join(", ", fullTextSearchQuery));
            foreach (var message in mostRelevantMessages)
            {
                // Only excerpts of each message around the search terms go into the prompt and the
                // diagnostics, not the full text. Timestamps are added only when the agent
                // HasSenseOfTime.
                var memory = message.Text.ToSnippet(fullTextSearchQuery, ContextOffset: 150, SnippetCount: 3, TruncationSuffix: "");
                chatMemoriesAsJson = $"{chatMemoriesAsJson}\n{FormatMessage(message.AuthorName, memory, message.Creation, Agent.HasSenseOfTime, WithName: true)}";
                DiagnosticData.ChatMemories.Results.Add(memory);
            }
        }
        {
            var logMessage = $"found {messageCount} relevant chat memories, kept the best {mostRelevantMessageCount}";
            AnotarLogger.Debug(logMessage);
        }
        return chatMemoriesAsJson;
    }

    /// <summary>
    /// Terms are weighted 1, 0.5, 0.25 and so on by position, and only the message text is checked,
    /// not the author name. With terms [a, b, c], a match on c alone scores 0.25 and is dropped by
    /// the 0.3 cutoff, while a match on b alone scores 0.5 and is kept. A message matched only by
    /// author name scores 0.
    /// </summary>
    static double ComputeMessageRelevance(Message Message, IEnumerable<string> FullTextSearchQuery)
    {
        var relevance = 0.0;
        var bonus = 1.0;
        foreach (var query in FullTextSearchQuery)
        {
            if (Message.Text.Contains(query, StringComparison.InvariantCultureIgnoreCase))
            {
                relevance += bonus;
            }
            bonus /= 2;
        }
        return relevance;
    }

    private string BuildFunctionResult(string FunctionName, KernelArguments Context, IEnumerable<string> Parameters, string Result, MessageDiagnosticData DiagnosticData)
    {
        var functionCall = new FunctionCall(FunctionName);
        // Only parameters outside TOOL_HIDDEN_PARAMS that have a value in the arguments are
        // recorded. A null value is written as the text "null".
        var functionOutputs = Parameters.Where(p => !Constants.TOOL_HIDDEN_PARAMS.Contains(p));
        foreach (var functionOutput in functionOutputs)
        {
            if (Context.TryGetValue(functionOutput, out var value))
            {
                functionCall.Arguments[functionOutput] = value == null ? "null" : value.ToString();
            }
        }
        try
        {
            // JObject.Parse accepts only a JSON object. Arrays, plain text and other non-object
            // results throw and are kept as strings.
            var resultAsJson = Newtonsoft.Json.Linq.JObject.Parse(Result); // Try to parse as JSON, in case the plugin already prepared a JSON object
            functionCall.Result = resultAsJson; // yes, don't serialize it, ready to be used in the prompt
        }
        catch
        {
            functionCall.Result = Result; // no, serialize it and put it in the prompt, a string is good enough
        }
        // The list is created on the first function call and later calls append to it, so one
        // message's diagnostics collect every call.
        DiagnosticData.FunctionCalls ??= new List<FunctionCall>();
        DiagnosticData.FunctionCalls.Add(functionCall);
        return JsonHelper.Serialize(functionCall);
    }

    private static string BuildToolsInstruction(Kernel kernel)
    {
        // Each plugin gives one line, "- Name: Description", or just "- Name" when the description
        // is empty.
        var pluginList = string.Join("\n", kernel.Plugins.Select(p =>
        {
            var line = $"- {p.Name}";
            if (!string.IsNullOrEmpty(p.Description))
            {
                line += $": {p.Description}";
            }
            return line;
        }));
        // The $$ raw string keeps single braces literal, and only {{pluginList}} is interpolated.
        return $$"""
                # The following tools are at your disposal:
                {{pluginList}}
                To access a tool, you first need to activate it with this EXACT command `ACTIVATETOOL <tool_name>`, then wait for confirmation. When you use the `ACTIVATETOOL <tool_name>` command, follow the syntax to the letter, and don't add anything else. But don't use the tools unless absolutely necessary.
                """;
    }
}
