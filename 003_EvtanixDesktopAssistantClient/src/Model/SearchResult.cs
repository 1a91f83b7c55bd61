/*
 * Holds one search hit: a chat room, optionally one of its messages, and the keywords that
 * matched, with the message snippet built only when first read.
 */
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using System;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Model
{
    public class SearchResult
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Model.SearchResult");

        private string _messageSnippet = string.Empty;
        private readonly IEnumerable<string> _keywords;

        public ObjectId ChatRoomId { get; }
        public string ChatRoomIcon { get; }
        public string ChatRoomName { get; }
        public bool IsChatRoomFavorite { get; }
        public bool IsMessage => MessageId.HasValue;
        public ObjectId? MessageId { get; }
        public string MessageSnippet
        {
            get
            {
                // The snippet is computed lazily and cached; because an empty result counts as not
                // yet computed, a message whose snippet comes out empty is reprocessed on every
                // read.
                if (IsMessage && string.IsNullOrEmpty(_messageSnippet))
                {
                    var msg = string.Format("Generating snippet for message '{0}'", MessageId);
                    AnotarLogger.Trace($"{msg}");

                    var text = MessageText;
                    // Markdown formatting is stripped before ToSnippet is applied with the stored
                    // keywords, so markup characters do not reach it.
                    text = MarkdownHelper.RemoveFormatting(text);
                    text = text.ToSnippet(_keywords);
                    _messageSnippet = text;
                }
                return _messageSnippet;
            }
        }
        public DateTimeOffset MessageCreation { get; } = DateTimeOffset.MinValue;
        public string MessageAuthorName { get; } = string.Empty;
        public string MessageText { get; } = string.Empty;

        public SearchResult(
            ChatRoom ChatRoom,
            Message? Message,
            IEnumerable<string> Keywords)
        {
            ChatRoomId = ChatRoom.Id;
            ChatRoomIcon = ChatRoom.IconOrDefault;
            // Unlike the message snippet, the room name is converted eagerly, with int.MaxValue
            // for both extra arguments.
            ChatRoomName = ChatRoom.Name.ToSnippet(Keywords, int.MaxValue, int.MaxValue);
            IsChatRoomFavorite = ChatRoom.IsFavorite;
            MessageText = Message?.Text ?? string.Empty;
            // Keywords is stored as given and enumerated again when MessageSnippet is first read.
            _keywords = Keywords;

            // Without a message, MessageId stays null so IsMessage is false, and the creation
            // time, author and text keep their defaults of DateTimeOffset.MinValue and empty
            // strings.
            if (Message is not null)
            {
                MessageId = Message.Id;
                MessageCreation = Message.Creation;
                MessageAuthorName = Message.AuthorName;
                MessageText = Message.Text;
            }
        }
    }
}
