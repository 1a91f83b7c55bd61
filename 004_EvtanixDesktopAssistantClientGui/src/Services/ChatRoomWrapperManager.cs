using Evtanix.DesktopAssistant.Client.Gui.Wrappers;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Evtanix.DesktopAssistant.Client.Gui.Services;

/// <summary>
/// Creates one ChatRoomWrapper per chat room on first request and keeps it. Each request releases
/// the other wrappers that report CanDispose, so only the selected room, rooms active in the
/// background and rooms still busy stay alive.
/// </summary>
public class ChatRoomWrapperManager : ReactiveObject, IDisposable
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.Services.ChatRoomWrapperManager");
    private readonly IServiceProvider _serviceProvider;
    private readonly RealmWrapper _realmWrapper;
    private readonly Dictionary<ObjectId, ChatRoomWrapper> _chatRoomWrappers = new();
    private readonly ObservableAsPropertyHelper<IEnumerable<ChatRoom>> _chatRooms;

    /// <summary>
    /// The non-archived rooms of the RealmWrapper, empty while the database is not open.
    /// </summary>
    public IEnumerable<ChatRoom> ChatRooms => _chatRooms.Value;

    public ChatRoomWrapperManager(IServiceProvider ServiceProvider, RealmWrapper RealmWrapper)
    {
        _serviceProvider = ServiceProvider;
        _realmWrapper = RealmWrapper;
        _chatRooms = _realmWrapper.WhenAnyValue(x => x.ChatRooms)
                                  .Select(x => x as IEnumerable<ChatRoom> ?? Enumerable.Empty<ChatRoom>())
                                  .ToProperty(this, x => x.ChatRooms);
    }

    /// <summary>
    /// Returns null when no room has this Id. The wrapper gets its other constructor dependencies
    /// from the service provider.
    /// </summary>
    public ChatRoomWrapper? GetWrapper(ObjectId ChatRoomId)
    {
        foreach (var idle in _chatRoomWrappers.Where(x => x.Key != ChatRoomId && x.Value.CanDispose).ToList())
        {
            AnotarLogger.Debug($"disposing chat room wrapper: ChatRoom.Id='{idle.Key}'");
            _chatRoomWrappers.Remove(idle.Key);
            idle.Value.Dispose();
        }

        if (_chatRoomWrappers.TryGetValue(ChatRoomId, out var chatRoomWrapper))
            return chatRoomWrapper;

        var chatRoom = _realmWrapper.GetMainInstance().Find<ChatRoom>(ChatRoomId);
        if (chatRoom is null)
            return null;

        AnotarLogger.Debug($"creating chat room wrapper: ChatRoom.Id='{ChatRoomId}'");
        chatRoomWrapper = ActivatorUtilities.CreateInstance<ChatRoomWrapper>(_serviceProvider, chatRoom);
        _chatRoomWrappers.Add(ChatRoomId, chatRoomWrapper);
        return chatRoomWrapper;
    }

    public void Dispose()
    {
        foreach (var chatRoomWrapper in _chatRoomWrappers.Values)
            chatRoomWrapper.Dispose();
        _chatRoomWrappers.Clear();
        _chatRooms.Dispose();
    }
}
