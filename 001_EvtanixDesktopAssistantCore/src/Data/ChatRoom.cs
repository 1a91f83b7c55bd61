/*
 * Defines a chat room that Realm stores under the schema name DA_ChatRoom, with flags, display
 * text, agents and configuration. Its messages are not stored on the room but queried back from
 * each Message whose ChatRoom points here. The shown icon falls back to an emoji when Icon is
 * empty, and setting Icon also announces a change to that derived value.
 */
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyChanged;
using MongoDB.Bson;

namespace Evtanix.DesktopAssistant.Core.Data
{
    [MapTo("DA_ChatRoom")]
    public partial class ChatRoom : IRealmObject
    {
        [PrimaryKey]
        [MapTo("_id")]
        [DoNotNotify]
        public ObjectId Id { get; set; } = ObjectId.GenerateNewId();

        [DoNotNotify]
        public DateTimeOffset Creation { get; set; } = DateTimeOffset.Now;

        [Indexed]
        [DoNotNotify]
        public DateTimeOffset LastActivity { get; set; } = DateTimeOffset.Now;

        [Indexed]
        [DoNotNotify]
        public bool IsArchived { get; set; }

        [DoNotNotify]
        public bool IsActive { get; set; } = true;

        [Indexed]
        [DoNotNotify]
        public bool IsFavorite { get; set; }

        /// <summary>
        /// A full-text index lets Name be searched by individual words, not only by exact value.
        /// </summary>
        [Indexed(IndexType.FullText)]
        [DoNotNotify]
        public string Name { get; set; }

        public IList<Agent> Agents { get; }

        [Backlink(nameof(Message.ChatRoom))]
        public IQueryable<Message> Messages { get; }

        [DoNotNotify]
        public string Icon { get; set; } = "";

        [DoNotNotify]
        public string Summary { get; set; } = "";

        [DoNotNotify]
        public int UnreadMessages { get; set; }

        [DoNotNotify]
        public ChatRoomConfiguration Configuration { get; set; } = new ChatRoomConfiguration();

        [Ignored]
        public string IconOrDefault
        {
            get => !string.IsNullOrEmpty(Icon) ? Icon : "💬";
        }

        partial void OnPropertyChanged(string propertyName)
        {
            // IconOrDefault has no setter, so without this relay, bindings to it would not refresh
            // when Icon changes.
            if (propertyName == nameof(Icon))
            {
                RaisePropertyChanged(nameof(IconOrDefault));
            }
        }
    }
}
