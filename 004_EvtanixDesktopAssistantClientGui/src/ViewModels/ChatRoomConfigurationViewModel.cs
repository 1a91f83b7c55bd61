/*
 * A view model that presents one chat room configuration for editing. It lists the document paths,
 * context subjects, event subjects and tools that can be chosen, with their descriptions, and
 * wraps each editable configuration field in a RealmPropertyWrapper built with the main Realm
 * instance. The constructor stores the services and queues work on the dispatcher, which calls
 * Refresh to fill the option lists and then creates the wrappers. MaxDays and MaxMessages are
 * handled by hand: a stored value of zero means the limit is off. Each setter writes through the
 * Realm wrapper and raises change notifications for both members of its pair.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Uno.Extensions;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;
public partial class ChatRoomConfigurationViewModel : ViewModelBase, IDisposable
{
    readonly RealmWrapper _realmWrapper;
    readonly ChatRoomConfiguration _chatRoomConfiguration;
    readonly DocumentRepository _documentRepository;
    readonly ContextAggregator _contextAggregator;
    readonly EventBroker _eventBroker;
    readonly ToolRegistry _toolRegistry;

    /// <summary>
    /// Filled by Refresh, which replaces the whole collection, so views see a new reference each
    /// time rather than in-place changes.
    /// </summary>
    [Reactive] public partial IEnumerable<string> AllDocumentPaths { get; private set; }

    [Reactive] public partial IEnumerable<string> ContextSubjects { get; private set; }
    [Reactive] public partial IDictionary<string, string> ContextDescriptions { get; private set; }

    [Reactive] public partial IEnumerable<string> EventSubjects { get; private set; }
    [Reactive] public partial IDictionary<string, string> EventDescriptions { get; private set; }

    [Reactive] public partial IEnumerable<string> Tools { get; private set; }
    [Reactive] public partial IDictionary<string, string> ToolDescriptions { get; private set; }

    /// <summary>
    /// These wrappers stay null until the dispatcher callback in the constructor runs, which is why
    /// Dispose uses null-conditional calls.
    /// </summary>
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, bool> ChatRoom_IsActiveInBackground { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, Language> ChatRoom_Language { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, bool> ChatRoom_IsConfidential { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, bool> ChatRoom_AutoSummarize { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, bool> ChatRoom_DelayAgentResponse { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, bool> ChatRoom_DontDelayOneOnOne { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, float> ChatRoom_AgentSpeed { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, ISet<string>> ChatRoom_AllowedDocumentPaths { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, ISet<string>> ChatRoom_ContextSubscriptions { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, ISet<string>> ChatRoom_EventSubscriptions { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, ISet<string>> ChatRoom_AllowedTools { get; private set; }
    [Reactive] public partial RealmPropertyWrapper<ChatRoomConfiguration, string> ChatRoom_SandboxedFileSystemPath { get; private set; }

    /// <summary>
    /// Written when the day limit is switched on, and shown as the value while it is off.
    /// </summary>
    const int DEFAULT_MAX_DAYS = 30;
    public bool IsMaxDaysEnabled
    {
        get => _chatRoomConfiguration.MaxDays > 0;
        set
        {
            // Returning early leaves an existing custom value alone. For example, if the limit is
            // already on at 12 days, setting true again does not reset it to 30.
            if (IsMaxDaysEnabled == value) return;

            // Switching on writes the default of 30 and switching off writes 0, so a custom count
            // is lost on disable.
            _realmWrapper.Write(realm => _chatRoomConfiguration.MaxDays = value ? DEFAULT_MAX_DAYS : 0);

            // Both properties read the same stored field, so a change to it has to notify both.
            this.RaisePropertyChanged(nameof(IsMaxDaysEnabled));
            this.RaisePropertyChanged(nameof(MaxDays));
        }
    }
    public int MaxDays
    {
        // While the limit is off, the getter reports 30 so the editor shows a usable number
        // instead of 0.
        get => _chatRoomConfiguration.MaxDays > 0 ? _chatRoomConfiguration.MaxDays : DEFAULT_MAX_DAYS;
        set
        {
            // The comparison uses the displayed value, not the stored one. With the limit off
            // (stored 0), setting 30 matches the getter and returns without writing, so the limit
            // stays off. Setting 45 writes 45 and so also turns the limit on. Setting 0 writes 0
            // and turns it off.
            if (MaxDays == value) return;

            _realmWrapper.Write(realm => _chatRoomConfiguration.MaxDays = value);

            this.RaisePropertyChanged(nameof(IsMaxDaysEnabled));
            this.RaisePropertyChanged(nameof(MaxDays));
        }
    }

    const int DEFAULT_MAX_MESSAGES = 10;
    public bool IsMaxMessagesEnabled
    {
        get => _chatRoomConfiguration.MaxMessages > 0;
        set
        {
            if (IsMaxMessagesEnabled == value) return;

            // Same rule as the day limit: switching on writes 10 and switching off writes 0.
            _realmWrapper.Write(realm => _chatRoomConfiguration.MaxMessages = value ? DEFAULT_MAX_MESSAGES : 0);

            this.RaisePropertyChanged(nameof(IsMaxMessagesEnabled));
            this.RaisePropertyChanged(nameof(MaxMessages));
        }
    }
    public int MaxMessages
    {
        // While the message limit is off, the getter reports 10. As with MaxDays, setting exactly
        // 10 then does nothing, while any other positive value enables the limit.
        get => _chatRoomConfiguration.MaxMessages > 0 ? _chatRoomConfiguration.MaxMessages : DEFAULT_MAX_MESSAGES;
        set
        {
            if (MaxMessages == value) return;

            _realmWrapper.Write(realm => _chatRoomConfiguration.MaxMessages = value);

            this.RaisePropertyChanged(nameof(IsMaxMessagesEnabled));
            this.RaisePropertyChanged(nameof(MaxMessages));
        }
    }

    /// <summary>
    /// Set once at construction and never changed by this class.
    /// </summary>
    public bool IsDefault { get; }

    public ChatRoomConfigurationViewModel(
        IDispatcher Dispatcher,
        RealmWrapper RealmWrapper,
        ChatRoomConfiguration ChatRoomConfiguration,
        DocumentRepository DocumentRepository,
        ContextAggregator ContextAggregator,
        EventBroker EventBroker,
        ToolRegistry ToolRegistry,
        bool IsDefault)
    {
        _realmWrapper = RealmWrapper;
        _chatRoomConfiguration = ChatRoomConfiguration;
        _documentRepository = DocumentRepository;
        _contextAggregator = ContextAggregator;
        _eventBroker = EventBroker;
        _toolRegistry = ToolRegistry;

        this.IsDefault = IsDefault;

        // The callback is not awaited, so the constructor returns before Refresh runs and before
        // any wrapper exists.
        Dispatcher.ExecuteAsync(() =>
        {
            Refresh();

            // Every wrapper is given this same main Realm instance.
            var mainInstance = RealmWrapper.GetMainInstance();

            ChatRoom_IsActiveInBackground = new(ChatRoomConfiguration, x => x.IsActiveInBackground, mainInstance);
            ChatRoom_Language = new(ChatRoomConfiguration, x => x.Language, mainInstance);
            ChatRoom_IsConfidential = new(ChatRoomConfiguration, x => x.IsConfidential, mainInstance);
            ChatRoom_AutoSummarize = new(ChatRoomConfiguration, x => x.AutoSummarize, mainInstance);
            ChatRoom_DelayAgentResponse = new(ChatRoomConfiguration, x => x.DelayAgentResponse, mainInstance);
            ChatRoom_DontDelayOneOnOne = new(ChatRoomConfiguration, x => x.DontDelayOneOnOne, mainInstance);
            ChatRoom_AgentSpeed = new(ChatRoomConfiguration, x => x.AgentSpeed, mainInstance);
            ChatRoom_AllowedDocumentPaths = new(ChatRoomConfiguration, x => x.AllowedDocumentPaths, mainInstance);
            ChatRoom_ContextSubscriptions = new(ChatRoomConfiguration, x => x.ContextSubscriptions, mainInstance);
            ChatRoom_EventSubscriptions = new(ChatRoomConfiguration, x => x.EventSubscriptions, mainInstance);
            ChatRoom_AllowedTools = new(ChatRoomConfiguration, x => x.AllowedTools, mainInstance);
            ChatRoom_SandboxedFileSystemPath = new(ChatRoomConfiguration, x => x.SandboxedFileSystemPath, mainInstance);
        });
    }
    /// <summary>
    /// Re-reads every option list from its service and can be called again to pick up new
    /// documents, subjects or tools. The configuration wrappers are not touched.
    /// </summary>
    public void Refresh()
    {
        AllDocumentPaths = _documentRepository.GetAllPaths();

        ContextSubjects = _contextAggregator.Subjects;
        ContextDescriptions = _contextAggregator.Descriptions;

        EventSubjects = _eventBroker.Subjects;
        EventDescriptions = _eventBroker.Descriptions;

        Tools = _toolRegistry.Keys;
        ToolDescriptions = _toolRegistry.Descriptions;
    }

    #region IDisposable Support
    /// <summary>
    /// Set on the first Dispose call so that later calls do nothing.
    /// </summary>
    private bool disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            // The wrappers are released only on the explicit disposal path.
            if (disposing)
            {
                ChatRoom_IsActiveInBackground?.Dispose();
                ChatRoom_Language?.Dispose();
                ChatRoom_IsConfidential?.Dispose();
                ChatRoom_AutoSummarize?.Dispose();
                ChatRoom_DelayAgentResponse?.Dispose();
                ChatRoom_DontDelayOneOnOne?.Dispose();
                ChatRoom_AgentSpeed?.Dispose();
                ChatRoom_AllowedDocumentPaths?.Dispose();
                ChatRoom_ContextSubscriptions?.Dispose();
                ChatRoom_EventSubscriptions?.Dispose();
                ChatRoom_AllowedTools?.Dispose();
                ChatRoom_SandboxedFileSystemPath?.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // The class declares no finalizer, so this call only tells the GC that none is needed for
        // this object or for any subclass.
        GC.SuppressFinalize(this);
    }
    #endregion IDisposable Support
}
