/*
 * Backs a chat room screen that holds the current ChatRoomWrapper and exposes it and its state to
 * the view. Whenever that wrapper changes, it is passed on to AgentListViewModel and the
 * empty-room teaching tip is closed. CanSend is derived from the wrapper's input text and the
 * room's active flag. The commands either call the wrapper's own async methods or change Realm
 * objects inside RealmWrapper.Write, and most of them do nothing while no wrapper is set. Voice
 * input is inserted into the wrapper's Input according to the current text selection. Disposing
 * releases the wrapper-forwarding subscription.
 */
using Microsoft.Extensions.Localization;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Gui.Wrappers;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using NLog;
using Realms;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class ChatRoomViewModel : ViewModelBase, IDisposable
{
    private readonly INavigator _navigator;
    private readonly RealmWrapper _realmWrapper;
    /// <summary>
    /// Forwards each new ChatRoomWrapper to AgentListViewModel; it is kept so that Dispose can end
    /// it.
    /// </summary>
    private readonly IDisposable? _chatRoomWrapperSubscription;
    private readonly bool _chatRoomWrapperChangesIsProperlyReset;
    /// <summary>
    /// True only when a wrapper is set, its Input is neither null nor empty, and its chat room is
    /// active; SendCommand uses it to enable execution.
    /// </summary>
    public readonly IObservable<bool> CanSend;

    public AgentListViewModel AgentListViewModel { get; }
    public SpeechToTextRecorder SpeechToTextRecorder { get; }

    private static Logger AnotarLogger = LogManager.GetLogger(typeof(ChatRoomViewModel).FullName);

    public ChatRoomWrapper? ChatRoomWrapper
    {
        get => _chatRoomWrapper;
        set => this.RaiseAndSetIfChanged(ref _chatRoomWrapper, value);
    }
    private ChatRoomWrapper? _chatRoomWrapper;

    /// <summary>
    /// Caret position in the input text, set from the view; StartVoiceRecordingAsync uses it with
    /// InputSelectionLength to choose between appending and replacing.
    /// </summary>
    public int InputSelectionStart
    {
        get => _inputSelectionStart;
        set => this.RaiseAndSetIfChanged(ref _inputSelectionStart, value);
    }
    private int _inputSelectionStart;

    public int InputSelectionLength
    {
        get => _inputSelectionLength;
        set => this.RaiseAndSetIfChanged(ref _inputSelectionLength, value);
    }
    private int _inputSelectionLength;

    public bool IsRightPaneVisible
    {
        get => _isRightPaneVisible;
        set => this.RaiseAndSetIfChanged(ref _isRightPaneVisible, value);
    }
    /// <summary>
    /// Starts visible; SendAsync sets it back to true when the room has no agents, together with
    /// the teaching tip.
    /// </summary>
    private bool _isRightPaneVisible = true;

    public bool IsEmptyChatRoomTeachingTipOpen
    {
        get => _isEmptyChatRoomTeachingTipOpen;
        set => this.RaiseAndSetIfChanged(ref _isEmptyChatRoomTeachingTipOpen, value);
    }
    private bool _isEmptyChatRoomTeachingTipOpen;

    /// <summary>
    /// Mirrors RefreshSummaryCommand.IsExecuting and reads false until that helper exists.
    /// </summary>
    public bool IsUpdatingSummary => _isUpdatingSummary?.Value ?? false;
    private readonly ObservableAsPropertyHelper<bool>? _isUpdatingSummary;

    public ChatRoomViewModel(INavigator Navigator, RealmWrapper RealmWrapper, AgentListViewModel AgentListViewModel, SpeechToTextRecorder SpeechToTextRecorder)
    {
        _navigator = Navigator;
        _realmWrapper = RealmWrapper;
        this.AgentListViewModel = AgentListViewModel;
        this.SpeechToTextRecorder = SpeechToTextRecorder;

        // WhenAnyValue emits the current value on subscription and then on every change, so the
        // agent list is updated and the tip is closed for the initial wrapper as well as for later
        // ones.
        _chatRoomWrapperSubscription = this
            .WhenAnyValue(x => x.ChatRoomWrapper)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                AgentListViewModel.ChatRoomWrapper = x;
                IsEmptyChatRoomTeachingTipOpen = false;
            });

        // In case it was empty and suddenly have one agent then the teaching tip close
        this
            .WhenAnyValue(x => x.ChatRoomWrapper, x => x.ChatRoomWrapper!.ChatRoom.Agents.Count)
            .Where(x => x.Item1 != null && x.Item2 == 1)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x => IsEmptyChatRoomTeachingTipOpen = false);

        // The x-is-not-null term keeps the result false while no wrapper is selected, even though
        // the chained selectors reach through ChatRoomWrapper.
        CanSend = this.WhenAnyValue(x => x.ChatRoomWrapper, x => x.ChatRoomWrapper!.Input, z => z.ChatRoomWrapper!.ChatRoom.IsActive,
            (x, y, z) => x is not null && !string.IsNullOrEmpty(y) && z);

        // Created once in the constructor so that its IsExecuting stream can be turned into
        // IsUpdatingSummary on the next line.
        RefreshSummaryCommand = ReactiveCommand.CreateFromTask(RefreshSummaryAsync);
        _isUpdatingSummary = RefreshSummaryCommand.IsExecuting.ToProperty(this, x => x.IsUpdatingSummary);
    }

    /// <summary>
    /// The bool command parameter arrives as AsSystem, and execution is enabled only while CanSend
    /// is true.
    /// </summary>
    public ReactiveCommand<bool, Unit> SendCommand => ReactiveCommand.CreateFromTask<bool>(SendAsync, CanSend);
    public async Task SendAsync(bool AsSystem)
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Debug($"user clicked on 'Send message': AsSystem={AsSystem}");

        // With no agents the message is still sent, but the right pane is shown and the teaching
        // tip opened; the constructor's agent-count subscription closes the tip once the count
        // reaches 1.
        if (ChatRoomWrapper.ChatRoom.Agents.Count() == 0)
        {
            IsRightPaneVisible = true;
            IsEmptyChatRoomTeachingTipOpen = true;
        }

        await ChatRoomWrapper.SendInputAsync(AsSystem);
    }


    public ReactiveCommand<Unit, Unit> UpdateTitleCommand => ReactiveCommand.CreateFromTask(UpdateTitleAsync);
    public async Task UpdateTitleAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }
        await ChatRoomWrapper.UpdateTitleAsync();
    }

    public ReactiveCommand<Unit, Unit> UpdateSummaryCommand => ReactiveCommand.CreateFromTask(UpdateSummaryAsync);
    public async Task UpdateSummaryAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }
        await ChatRoomWrapper.UpdateSummaryAsync();
    }

    public ReactiveCommand<Unit, Unit> RefreshSummaryCommand { get; }
    public async Task RefreshSummaryAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }
        await ChatRoomWrapper.RefreshSummaryAsync();
    }

    public ReactiveCommand<Unit, Unit> OpenConfigurationCommand => ReactiveCommand.CreateFromTask(OpenConfigurationAsync);
    public async Task OpenConfigurationAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Info("user clicked on 'Open chat room configuration'");

        // The editor works on a clone, so the stored configuration changes only when the dialog
        // reports success and the clone is then assigned inside a Realm write.
        var newConf = ChatRoomWrapper.ChatRoom.Configuration.Clone();

        var response = await _navigator
            .NavigateViewModelForResultAsync<ChatRoomConfigurationEditorViewModel, bool>(
                this, "!", newConf)
            .AsResult();

        // SomeOrDefault yields false when the navigation returns no value, which leaves the
        // configuration as it was.
        var isOk = response.SomeOrDefault();
        if (isOk)
        {
            _realmWrapper.Write(realm => ChatRoomWrapper.ChatRoom.Configuration = newConf);
        }
    }

    public ReactiveCommand<Message, Unit> ToggleIsPinnedCommand => ReactiveCommand.Create<Message>(ToggleIsPinned);
    public void ToggleIsPinned(Message Message)
    {
        // The new value is computed before the write so the log line shows the value that will be
        // stored.
        var newIsPinned = !Message.IsPinned;
        AnotarLogger.Debug($"user clicked on 'Pin message': Id='{Message.Id}', IsPinned='{newIsPinned}'");
        
        _realmWrapper.Write(realm => Message.IsPinned = newIsPinned);
    }

    public ReactiveCommand<Message, Unit> DeleteMessageCommand => ReactiveCommand.Create<Message>(DeleteMessage);
    public void DeleteMessage(Message Message)
    {
        AnotarLogger.Debug($"user clicked on 'Delete message': Id='{Message.Id}'");

        _realmWrapper.Write(realm => realm.Remove(Message));
    }

    public ReactiveCommand<Message, Unit> DeleteThisAndAllSubsequentMessageCommand => ReactiveCommand.Create<Message>(DeleteThisAndAllSubsequentMessage);
    public void DeleteThisAndAllSubsequentMessage(Message Message)
    {
        // Selects every message created at or after the given one, the given one included; with
        // messages at t1, t2 and t3, choosing t2 removes t2 and t3.
        var messages = ChatRoomWrapper!.ChatRoom.Messages.Where(x => x.Creation >= Message.Creation);

        AnotarLogger.Debug($"user clicked on 'Delete this and all subsequent messages': Id='{Message.Id}', Count='{messages.Count()}'");

        foreach (var message in messages)
        {
            // Each removal runs in its own Realm write transaction.
            _realmWrapper.Write(realm => realm.Remove(message));
        }
    }
    
    public ReactiveCommand<Unit, Unit> PauseCommand => ReactiveCommand.Create(Pause);
    public void Pause()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Info("user clicked on 'Pause'");

        // Setting IsActive to false also turns CanSend false, which disables sending until Resume.
        _realmWrapper.Write(realm => ChatRoomWrapper.ChatRoom.IsActive = false);
    }

    public ReactiveCommand<Unit, Unit> ResumeCommand => ReactiveCommand.Create(Resume);
    public void Resume()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Info("user clicked on 'Resume'");

        _realmWrapper.Write(realm => ChatRoomWrapper.ChatRoom.IsActive = true);
    }

    public ReactiveCommand<Unit, Unit> StartVoiceRecordingCommand => ReactiveCommand.CreateFromTask(StartVoiceRecordingAsync);
    public async Task StartVoiceRecordingAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Info("user clicked on 'Start recording'");

        // The participant list is the agent names, followed by the current user's name when there
        // is one; agents A and B and user U give "A, B, U".
        var agents = ChatRoomWrapper.ChatRoom.Agents.Select(x => x.Name).ToList();
        if (_realmWrapper.CurrentUser is not null)
        {
            agents.Add(_realmWrapper.CurrentUser.Name);
        }

        var startingPrompt = $"Excerpt from a conversation taking place on the BrainSoup platform\n";
        startingPrompt += $"Participants: {String.Join(", ", agents)}\n";
        // The prompt ends with chat text taken from the wrapper, which gives the recognizer
        // context along with the participant names.
        startingPrompt += ChatRoomWrapper.GetChatAsString(false, true, 3);

        var input = await SpeechToTextRecorder.GetVoiceInputAsync(ChatRoomWrapper.ChatRoom.Configuration.Language.ThowLetterIsoCode, startingPrompt);

        // A null or empty recognition result leaves Input and the selection unchanged.
        if (string.IsNullOrEmpty(input))
        {
            return;
        }
        // Caret at the end of the text appends; a separator of two spaces and a newline is added
        // only when the text is non-empty and does not already end in a line break. Input "Hi"
        // with caret 2 and result "there" becomes "Hi  \nthere", and the caret moves to 10.
        if (InputSelectionStart == ChatRoomWrapper.Input.Length)
        {
            if (!string.IsNullOrEmpty(ChatRoomWrapper.Input))
            {
                if (ChatRoomWrapper.Input.Last() != '\n' && ChatRoomWrapper.Input.Last() != '\r')
                {
                    ChatRoomWrapper.Input += "  \n";
                }
            }
            ChatRoomWrapper.Input += input;
            InputSelectionStart = ChatRoomWrapper.Input.Length;
        }
        else
        {
            // Otherwise the selected range is replaced and the inserted text ends up selected:
            // "abcdef" with start 1, length 2 and result "XYZ" becomes "aXYZdef", with start 1 and
            // length 3.
            var oldStart = InputSelectionStart;
            ChatRoomWrapper.Input = ChatRoomWrapper.Input.Substring(0, InputSelectionStart)
                                 + input
                                 + ChatRoomWrapper.Input.Substring(InputSelectionStart + InputSelectionLength);
            InputSelectionStart = oldStart;
            InputSelectionLength = input.Length;
        }
    }

    public ReactiveCommand<Unit, Unit> StopVoiceRecordingCommand => ReactiveCommand.CreateFromTask(StopVoiceRecordingAsync);
    public async Task StopVoiceRecordingAsync()
    {
        if (ChatRoomWrapper == null)
        {
            return;
        }

        AnotarLogger.Info("user clicked on 'Stop recording'");

        // Like the other commands, this does nothing while no chat room is selected.
        await SpeechToTextRecorder.StopRecordingAsync();
    }

    /// <summary>
    /// The disposedValue flag makes repeated calls harmless, and the subscription is released only
    /// on the explicit disposing path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _chatRoomWrapperSubscription?.Dispose();
            }
            disposedValue = true;
        }
    }
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    private bool disposedValue;
}
