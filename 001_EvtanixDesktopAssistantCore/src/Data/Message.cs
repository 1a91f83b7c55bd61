/*
 * Stores a chat message as a Realm object, with author details, pin state, full-text-searchable
 * text and optional diagnostic data. The author role is kept as a private string and exposed
 * through an ignored enum property that converts it both ways.
 */
using System;
using EnumsNET;
using MongoDB.Bson;
using PropertyChanged;
using Realms;

#nullable enable

namespace Evtanix.DesktopAssistant.Core.Data
{
    [MapTo("DA_Message")]
    public partial class Message : IRealmObject
    {
        #region Database properties

        /// <summary>
        /// A new ObjectId is generated for each instance unless one is assigned.
        /// </summary>
        [PrimaryKey]
        [MapTo("_id")]
        [DoNotNotify]
        public ObjectId Id { get; set; } = ObjectId.GenerateNewId();

        [Indexed]
        [DoNotNotify]
        public DateTimeOffset Creation { get; set; } = DateTimeOffset.Now;

        [DoNotNotify]
        public ChatRoom? ChatRoom { get; set; }

        [DoNotNotify]
        public ObjectId AuthorId { get; set; }

        [DoNotNotify]
        public string AuthorName { get; set; } = null!;
        
        /// <summary>
        /// Backing string for AuthorRole, starting as the System role's string.
        /// </summary>
        [DoNotNotify]
        private string AuthorRoleString { get; set; } = Enums.AsString(Role.System);

        [Ignored]
        public Role AuthorRole
        {
            // The stored string is parsed back into a Role on every read.
            get => Enums.Parse<Role>(AuthorRoleString);
            set
            {
                // An unchanged value causes neither a write nor a notification.
                if (AuthorRole == value)
                    return;
                AuthorRoleString = Enums.AsString(value);
                // Raised by hand because the stored string property suppresses its own change
                // notification.
                RaisePropertyChanged();
            }
        }

        [DoNotNotify]
        public ObjectId? AuthorAvatarId { get; set; }

        [DoNotNotify]
        public bool IsPinned { get; set; }

        /// <summary>
        /// The full-text index lets Realm run text searches over message bodies.
        /// </summary>
        [Indexed(IndexType.FullText)]
        [DoNotNotify]
        public string Text { get; set; } = null!;

        [DoNotNotify]
        public string? DiagnosticData { get; set; }

        #endregion
    }
}
