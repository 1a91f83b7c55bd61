/*
 * Realm-persisted user record with a generated ObjectId primary key, creation time, profile text
 * and a default chat room configuration; DecoratedName is derived from Name and Role and left out
 * of JSON.
 */
using MongoDB.Bson;
using Newtonsoft.Json;
using PropertyChanged;
using Realms;
using System;
using System.ComponentModel;

namespace Evtanix.DesktopAssistant.Core.Data;

[MapTo("DA_User")]
[PreserveAttribute(AllMembers = true)]
public partial class User : IRealmObject
{
    /// <summary>
    /// Each new instance generates its own id when it is constructed.
    /// </summary>
    [PrimaryKey]
    [MapTo("_id")]
    [DoNotNotify]
    public ObjectId Id { get; set; } = ObjectId.GenerateNewId();

    [DoNotNotify]
    public DateTimeOffset Creation { get; set; } = DateTimeOffset.Now;

    [DoNotNotify]
    public string Name { get; set; }

    [DoNotNotify]
    public ObjectId? AvatarId { get; set; }

    [DoNotNotify]
    public bool IsTyping { get; set; }

    [DoNotNotify]
    public string Role { get; set; } = "";

    [DoNotNotify]
    public string Description { get; set; } = "";

    [DoNotNotify]
    public ChatRoomConfiguration? DefaultChatRoomConfiguration { get; set; } = new ChatRoomConfiguration();

    [JsonIgnore]
    public string DecoratedName
    {
        // Name "Sam" with Role "Admin" gives "Sam (Admin)"; a null or empty Role returns Name
        // alone.
        get => !string.IsNullOrEmpty(Role) ? $"{Name} ({Role})" : Name;
    }
}
