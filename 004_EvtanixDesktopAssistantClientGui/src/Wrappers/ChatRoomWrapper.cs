/*
 * Wraps one Realm-stored chat room for the desktop client's view layer. It exposes the room's
 * name, favourite, background and confidentiality flags as Realm property wrappers, next to
 * in-memory UI state such as input text, selection and status. The constructor builds
 * language-model prompt functions for the icon, title, summaries and turn preparation. It then
 * subscribes to changes in input, messages, agents, events, name, pause state and selection, most
 * of them delivered on the main-thread scheduler. New human or agent text and subscribed events
 * feed a reading delay, and only the timer for the latest delay fires and starts message
 * processing. CanDispose tells owners when no work or user activity still ties the wrapper down.
 */
using DynamicData;
using DynamicData.Binding;
using EnumsNET;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Memory;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Json;
using Realms;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Gui.Wrappers
{
    public partial class ChatRoomWrapper : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// _isInitialized is set at the end of the constructor and gates both CanDispose and the
        /// SkipWhile filters of the subscriptions; each of the other flags marks work in progress
        /// and keeps CanDispose false while set.
        /// </summary>
        private bool _isInitialized = false;
        private bool _isProcessingMessage = false;
        private bool _isUpdatingSummary = false;
        private bool _isRefreshingSummary = false;
        private bool _isUpdatingTitle = false;
        private bool _isUpdatingIcon = false;
        private int _addedMessageCount = 0;

        private readonly RealmWrapper _realmWrapper;
        private readonly ContextAggregator _contextAggregator;
        private readonly DocumentRepository _documentRepository;
        private readonly ToolRegistry _toolRegistry;
        private readonly Kernel _semanticKernel;
        private readonly SemanticKernelFactory _semanticKernelFactory;
        private readonly LanguageModelFactory _languageModelFactory;
        private readonly PromptExecutionSettingsFactory _promptExecutionSettingsFactory;
        private readonly ISemanticTextMemory _semanticMemory;
        private readonly ICustomerSubscription _customerSubscription;
        private readonly IInfoDisplay _infoDisplay;

        /// <summary>
        /// Prompt functions built once in the constructor on the shared kernel, each bound to its
        /// own prompt text and execution settings.
        /// </summary>
        private KernelFunction _iconExtractor;
        private KernelFunction _titleExtractor;
        private KernelFunction _fullSummaryExtractor;
        private KernelFunction _lvl1SummaryExtractor;
        private KernelFunction _lvl2SummaryExtractor;
        private KernelFunction _prepareAnswer;

        /// <summary>
        /// Carries the reading delay for each batch of new text; the zero replay window keeps no
        /// past delays for later subscribers, and the constructor's single subscriber turns each
        /// value into a timer.
        /// </summary>
        private System.Reactive.Subjects.ReplaySubject<TimeSpan> _agentsFinishedReading = new(TimeSpan.Zero);
        /// <summary>
        /// Collects cancellation for the room's running requests so that pausing the room can
        /// cancel them all at once.
        /// </summary>
        private CancellationTokenAggregator _cancellationTokenAggregator = new();

        /// <summary>
        /// Handles to the reactive pipelines set up in the constructor; disposing one ends that
        /// pipeline.
        /// </summary>
        private IDisposable? _inputSubscription;
        private IDisposable? _agentsFinishedReadingSubscription;
        private IDisposable? _messagesSubscription;
        private IDisposable? _agentsSubscription;
        private IDisposable? _eventsSubscription;

        private IDisposable? _chatRoomNameSubscription;
        private IDisposable? _chatRoomPausedSubscription;

        private IDisposable? _isSelectedSubscription;

        private bool disposedValue;

        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ChatRoom ChatRoom { get; }
        /// <summary>
        /// Ordered by Creation, so the last element is the newest message, which
        /// IsSelected_IsSelectedChanged relies on.
        /// </summary>
        public IOrderedQueryable<Message> Messages { get; }

        /// <summary>
        /// Two-way view of ChatRoom.Name against the main Realm instance; the private setter is
        /// only assigned in the constructor.
        /// </summary>
        private RealmPropertyWrapper<ChatRoom, string> _Name;
        public RealmPropertyWrapper<ChatRoom, string> Name
        {
            get { return _Name; }
            private set
            {
                if (Equals(_Name, value))
                    return;

                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private RealmPropertyWrapper<ChatRoom, bool> _IsFavorite;
        public RealmPropertyWrapper<ChatRoom, bool> IsFavorite
        {
            get { return _IsFavorite; }
            private set
            {
                if (Equals(_IsFavorite, value))
                    return;

                _IsFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
            }
        }

        private RealmPropertyWrapper<ChatRoomConfiguration, bool> _IsActiveInBackground;
        public RealmPropertyWrapper<ChatRoomConfiguration, bool> IsActiveInBackground
        {
            get { return _IsActiveInBackground; }
            private set
            {
                if (Equals(_IsActiveInBackground, value))
                    return;

                _IsActiveInBackground = value;
                OnPropertyChanged(nameof(IsActiveInBackground));
            }
        }

        private RealmPropertyWrapper<ChatRoomConfiguration, bool> _IsConfidential;
        public RealmPropertyWrapper<ChatRoomConfiguration, bool> IsConfidential
        {
            get { return _IsConfidential; }
            private set
            {
                if (Equals(_IsConfidential, value))
                    return;

                _IsConfidential = value;
                OnPropertyChanged(nameof(IsConfidential));
            }
        }

        private string _Input = "";
        public string Input
        {
            get { return _Input; }
            set
            {
                // Ordinal comparison so only a real text change raises the notification, which in
                // turn drives Input_ValueChanged through the input subscription.
                if (string.Equals(_Input, value, StringComparison.Ordinal))
                    return;

                _Input = value;
                OnPropertyChanged(nameof(Input));
            }
        }

        private bool _IsHumanTyping = false;
        public bool IsHumanTyping
        {
            get { return _IsHumanTyping; }
            set
            {
                if (_IsHumanTyping == value)
                    return;

                _IsHumanTyping = value;
                // CanDispose depends on typing, so its change is raised as well; an owner watching
                // CanDispose would otherwise not see it flip.
                OnPropertyChanged(nameof(CanDispose));
                OnPropertyChanged(nameof(IsHumanTyping));
            }
        }

        private string _SandboxedFileSystemPath;
        public string SandboxedFileSystemPath
        {
            get { return _SandboxedFileSystemPath; }
            private set
            {
                if (string.Equals(_SandboxedFileSystemPath, value, StringComparison.Ordinal))
                    return;

                _SandboxedFileSystemPath = value;
                OnPropertyChanged(nameof(SandboxedFileSystemPath));
            }
        }

        /// <summary>
        /// Example: a selected room, or one whose configuration has IsActiveInBackground set, is
        /// never disposable even when idle. Here only the IsSelected and IsHumanTyping setters
        /// raise a CanDispose notification.
        /// </summary>
        public bool CanDispose => _isInitialized
                               && !IsSelected
                               && !IsHumanTyping
                               && !_isProcessingMessage
                               && !_isUpdatingSummary
                               && !_isRefreshingSummary
                               && !_isUpdatingTitle
                               && !_isUpdatingIcon
                               && !ChatRoom.Configuration.IsActiveInBackground;

        private bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value)
                    return;

                _IsSelected = value;
                OnPropertyChanged(nameof(CanDispose));
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private Message? _SelectedMessage;
        public Message? SelectedMessage
        {
            get { return _SelectedMessage; }
            set
            {
                if (Equals(_SelectedMessage, value))
                    return;

                _SelectedMessage = value;
                OnPropertyChanged(nameof(SelectedMessage));
            }
        }

        private string _Status = string.Empty;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (string.Equals(_Status, value, StringComparison.Ordinal))
                    return;

                _Status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Order matters: fields and property wrappers first, then prompt functions, then
        /// subscriptions, and _isInitialized last, so that emissions made while subscribing are
        /// filtered out.
        /// </summary>
        public ChatRoomWrapper(ChatRoom ChatRoom,
                               RealmWrapper RealmWrapper,
                               ContextAggregator ContextAggregator,
                               DocumentRepository DocumentRepository,
                               ToolRegistry ToolRegistry,
                               Kernel SemanticKernel,
                               SemanticKernelFactory SemanticKernelFactory,
                               LanguageModelFactory LanguageModelFactory,
                               PromptExecutionSettingsFactory PromptExecutionSettingsFactory,
                               ISemanticTextMemory SemanticMemory,
                               ICustomerSubscription CustomerSubscription,
                               IInfoDisplay? InfoDisplay = null)
        {
            this.ChatRoom = ChatRoom; 
            _realmWrapper = RealmWrapper;
            _contextAggregator = ContextAggregator;
            _documentRepository = DocumentRepository;
            _toolRegistry = ToolRegistry;
            _semanticKernel = SemanticKernel;
            _semanticKernelFactory = SemanticKernelFactory;
            _languageModelFactory = LanguageModelFactory;
            _promptExecutionSettingsFactory = PromptExecutionSettingsFactory;
            _semanticMemory = SemanticMemory;
            _customerSubscription = CustomerSubscription;
            _infoDisplay = InfoDisplay;

            // Ordered query over the room's messages; the message subscription watches this
            // query's Realm collection.
            Messages = ChatRoom.Messages.OrderBy(x => x.Creation);

            // Each wrapper is tied to the main Realm instance of the RealmWrapper; the last two
            // wrap ChatRoom.Configuration rather than the room itself.
            Name = new(ChatRoom, x => x.Name, _realmWrapper.GetMainInstance());
            IsFavorite = new(ChatRoom, x => x.IsFavorite, _realmWrapper.GetMainInstance());
            IsActiveInBackground = new(ChatRoom.Configuration, x => x.IsActiveInBackground, _realmWrapper.GetMainInstance());
            IsConfidential = new(ChatRoom.Configuration, x => x.IsConfidential, _realmWrapper.GetMainInstance());

            // Path for the room's sandboxed files, keyed by the string form of the room Id.
            SandboxedFileSystemPath = AppUtils.GetSandboxedFileSystemPath(ChatRoom.Id.ToString(), true, false);

            // Icon prompt: temperature 0 and a 5-token cap keep the answer short and repeatable,
            // and penalties of 1 push against repeated tokens.
            _iconExtractor = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: @"Summarize these words in 1 emoji.

{{$input}}",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    MaxTokens = 5,
                    Temperature = 0,
                    TopP = 1,
                    FrequencyPenalty = 1,
                    PresencePenalty = 1
                });

            // Title prompt with the same deterministic sampling and a 15-token cap to go with the
            // five-word limit the prompt asks for.
            _titleExtractor = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: @"Extract the main topic of the following conversation summary and use it to write a short title for this conversation in 5 words max.

{{$input}}",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    ChatSystemPrompt = "You are Attentia, an experienced meeting secretary with two decades of expertise.",
                    MaxTokens = 15,
                    Temperature = 0,
                    TopP = 1,
                    FrequencyPenalty = 1,
                    PresencePenalty = 1
                });

            // Summary prompts allow 500 tokens and use a frequency penalty of 0, which leaves
            // repeated words unpenalised; the full and level-1 extractors share the same prompt
            // and settings, while level 2 condenses an existing fact list.
            _fullSummaryExtractor = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: @"Write telegraphically, in English. Max brevity, use abbrevs, omit superfluous words. Summarize conversation: max 10 key facts.
Key facts:


{{$input}}",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    ChatSystemPrompt = "You are Attentia, an experienced meeting secretary with two decades of expertise.",
                    MaxTokens = 500,
                    Temperature = 0,
                    TopP = 1,
                    FrequencyPenalty = 0,
                    PresencePenalty = 1
                });

            _lvl1SummaryExtractor = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: @"Write telegraphically, in English. Max brevity, use abbrevs, omit superfluous words. Summarize conversation: max 10 key facts.
Key facts:


{{$input}}",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    ChatSystemPrompt = "You are Attentia, an experienced meeting secretary with two decades of expertise.",
                    MaxTokens = 500,
                    Temperature = 0,
                    TopP = 1,
                    FrequencyPenalty = 0,
                    PresencePenalty = 1
                });

            _lvl2SummaryExtractor = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: @"Write telegraphically, in English. Max brevity, use abbrevs. Summarize fact list: max 10 key facts.
Key facts:


{{$input}}",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    ChatSystemPrompt = "You are Attentia, an experienced meeting secretary with two decades of expertise.",
                    MaxTokens = 500,
                    Temperature = 0,
                    TopP = 1,
                    FrequencyPenalty = 0,
                    PresencePenalty = 1
                });

            // Few-shot prompt: one worked conversation with its JSON answer shows the expected
            // fields, then {{$names}} and {{$input}} take the room's speakers and transcript. No
            // temperature or penalties are set, so the service defaults apply.
            _prepareAnswer = _semanticKernel.CreateFunctionFromPrompt(
                promptTemplate: "# OBJECTIVE\r\n" +
                                "Facilitate goal-oriented conversations by guiding agents to contribute meaningfully and determining when discussions should pause.\r\n" +
                                "\r\n" +
                                "# GUIDELINES\r\n" +
                                "- **Conversation Goal**: Identify the current objective and guide speakers to contribute relevant information.\r\n" +
                                "- **Information retrieval**: `SemanticSearchQuery` and `FullTextSearchQuery` are used to retrieve information useful for the next speaker.\r\n" +
                                "- **Semantic Search Query**: Clear self-contained query for precise information retrieval in vector DB.\r\n" +
                                "- **Full-Text Search Query**: Broad encompassing query for information retrieval in chat history. Most important keywords first. Include essential synonyms, both in English AND in the conversation language.\r\n" +
                                "- **Contribution Relevance**: Evaluate if a speaker's input is necessary based on current goals. Consider overall context, not just isolated phrases like \"Goodbye\" or \"Thank you\". Ensure all participants have had a chance to respond or conclude before setting `ConversationPaused` to `true`.\r\n" +
                                "- **Speaker Prediction**: Analyze dialogue patterns and context to determine the most likely next speaker, considering natural conversational flow where speakers typically alternate. Leave blank if conversation should pause.\r\n" +
                                "\r\n" +
                                "# INPUT\r\n" +
                                "## SPEAKERS: Bob, Alice (Charly's mother), John (Friend)\r\n" +
                                "Bob: The weather has been really nice lately, perfect for taking the kids to the park.\r\n" +
                                "Alice: Absolutely, I remember when Charly was just a toddler and we'd all go to the park together.\r\n" +
                                "John: Ah, those were the days. Charly was so energetic even back then.\r\n" +
                                "Alice: You're right, John. It's amazing how quickly they grow up.\r\n" +
                                "John: Time really does fly, doesn't it?\r\n" +
                                "Bob: You're both right. Speaking of time, how old is he now?\r\n" +
                                "\r\n" +
                                "# OUTPUT\r\n" +
                                "{\r\n" +
                                "  \"ConversationLanguage\": \"English\",\r\n" +
                                "  \"SemanticSearchQuery\": \"How old is Charly\",\r\n" +
                                "  \"FullTextSearchQuery\": [\"Charly\", \"age\", \"old\", \"young\", \"years\", \"birthday\", \"anniversary\", \"birthdate\", \"date\", \"born\", \"day of birth\", \"date of birth\"],\r\n" +
                                "  \"ConversationPaused\": false,\r\n" +
                                "  \"NextSpeaker\": \"Alice\"\r\n" +
                                "}\r\n" +
                                "\r\n" +
                                "# INPUT\r\n" +
                                "## SPEAKERS: {{$names}}\r\n" +
                                "{{$input}}\r\n" +
                                "\r\n" +
                                "# OUTPUT",
                executionSettings: new Microsoft.SemanticKernel.Connectors.OpenAI.OpenAIPromptExecutionSettings()
                {
                    ModelId = InternalLanguageModel.Phi3Mini.AsString(EnumsNET.EnumFormat.EnumMemberValue),
                    ChatSystemPrompt = "You are Attentia, an experienced meeting secretary with two decades of expertise.",
                    MaxTokens = 500
                });

            // No SkipWhile here: WhenAnyValue emits the current Input at once, which sets
            // IsHumanTyping to false, a no-op on a fresh wrapper.
            _inputSubscription = this.WhenAnyValue(x => x.Input)
                                     .ObserveOn(RxApp.MainThreadScheduler)
                                     .Subscribe(x => Input_ValueChanged(x));

            // SkipWhile drops leading zero delays, Timer waits out each delay, and Switch drops a
            // pending timer whenever a newer delay arrives. Example: text at 0s with a 3s delay,
            // then more at 1s with a 2s delay; the first timer is dropped and processing runs
            // once, at 3s.
            _agentsFinishedReadingSubscription = _agentsFinishedReading.SkipWhile(x => x == TimeSpan.Zero)
                                                                       .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                                                       .Select(delay => Observable.Timer(delay).ObserveOn(RxApp.MainThreadScheduler)) // avoid cross thread exception
                                                                       .Switch()
                                                                       .Subscribe(x => AgentsFinishedReadingTask());

            // SkipWhile stops skipping at the first change set that passes, so it only drops what
            // arrives while the constructor is still subscribing, before _isInitialized is set;
            // after that first pass, IsClosed is no longer checked.
            _messagesSubscription = Messages.AsRealmCollection().ToObservableChangeSet<IRealmCollection<Message>, Message>()
                                            .SkipWhile(x => !_isInitialized || _realmWrapper.IsClosed)
                                            .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                            .Subscribe(x => Messages_CollectionChanged(x));

            // Cast to IRealmCollection so DynamicData can observe the Realm list through its
            // collection-changed notifications.
            _agentsSubscription = ((IRealmCollection<Agent>)ChatRoom.Agents).ToObservableChangeSet<IRealmCollection<Agent>, Agent>()
                                                 .SkipWhile(x => !_isInitialized || _realmWrapper.IsClosed)
                                                 .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                                 .Subscribe(x => Agents_CollectionChanged(x));

            // Watches the Realm-wide event collection, not just this room's;
            // Events_CollectionChanged filters by room and subject.
            _eventsSubscription = _realmWrapper.Events.ToObservableChangeSet<IRealmCollection<Event>, Event>()
                                                      .SkipWhile(x => !_isInitialized || _realmWrapper.IsClosed)
                                                      .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                                      .Subscribe(x => Events_CollectionChanged(x));

            // The initial name value is dropped by SkipWhile, so the icon is only updated on a
            // later rename.
            _chatRoomNameSubscription = this.WhenAnyValue(x => x.ChatRoom.Name)
                                            .SkipWhile(_ => !_isInitialized || _realmWrapper.IsClosed)
                                            .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                            .Subscribe(_ => ChatRoom_NameChanged());

            // Not filtered, so the initial IsActive value is handled too: a room that is already
            // paused calls CancelAll once on creation.
            _chatRoomPausedSubscription = this.WhenAnyValue(x => x.ChatRoom.IsActive)
                                              .ObserveOn(RxApp.MainThreadScheduler) // avoid cross thread exception
                                              .Subscribe(_ => ChatRoom_PausedChanged());

            // There is no ObserveOn, so the handler runs on whichever thread raises the IsSelected
            // change.
            _isSelectedSubscription = this.WhenAnyValue(x => x.IsSelected)
                                          .SkipWhile(x => !_isInitialized || _realmWrapper.IsClosed)
                                          .Subscribe(x => IsSelected_IsSelectedChanged(x));

            _isInitialized = true;

            DeleteOldMessages(0);
        }

        public async Task SendInputAsync(bool AsSystem)
        {
            // Nothing is sent for empty input or a paused room, and the input is kept in both
            // cases.
            if (string.IsNullOrEmpty(Input))
                return;

            if (!ChatRoom.IsActive)
                return;

            // Input is cleared before the await, so the box empties at once and a repeated call
            // during the send finds empty input and returns; clearing also resets IsHumanTyping
            // through the input subscription.
            var text = Input;
            Input = "";
            // System messages carry the author name "System"; human ones carry the current Realm
            // user.
            if (AsSystem)
                await AddSystemMessageAsync(text, "System");
            else
                await AddHumanMessageAsync(text, _realmWrapper.CurrentUser);
        }

        public string GetChatAsString(bool WithTimestamps, bool WithEvents,
                                      int MaxMessages = int.MaxValue, int MaxCharacters = int.MaxValue)
        {
            // Delegates to the full overload and discards both out values; the int.MaxValue
            // defaults leave message and character counts effectively unbounded.
            return GetChatAsString(out _, out _, MaxMessages, MaxCharacters, WithTimestamps,
                                   false, WithEvents, null);
        }

        /// <summary>
        /// The items one change of a change set is about.
        /// </summary>
        private static IEnumerable<T> ItemsOf<T>(Change<T> Change) => Change.Type == ChangeType.Item ? [Change.Item.Current] : Change.Range;

        private void Input_ValueChanged(string Input)
        {
            // Any non-empty text counts as typing, and clearing the input ends it.
            IsHumanTyping = !string.IsNullOrEmpty(Input);
        }

        /// <summary>
        /// Only new human and agent messages make the agents read; system messages and removals
        /// do not.
        /// </summary>
        private void Messages_CollectionChanged(IChangeSet<Message> Changes)
        {
            // Item changes hold one message and range changes hold a list; ItemsOf flattens both.
            // Example: one batch adding a 40-character human message and a 100-character System
            // message yields 40 characters of reading.
            var newMessages = Changes.Where(x => x.Reason is ListChangeReason.Add or ListChangeReason.AddRange)
                                     .SelectMany(x => ItemsOf(x))
                                     .Where(x => x.AuthorRole is Role.Human or Role.Agent)
                                     .ToList();
            if (newMessages.Count > 0)
                RaiseAgentsFinishedReading(newMessages.Sum(x => x.Text.Length));
        }

        /// <summary>
        /// The delay is the time the agents take to read that many characters at the room's
        /// reading speed. The subscription skips zero delays until a non-zero one has arrived, so
        /// at least one tick is sent.
        /// </summary>
        private void RaiseAgentsFinishedReading(int NumberOfCharacters)
        {
            // ComputeAgentDelay receives the room's reading speed, the character count and the
            // number of agents in the room.
            var delay = ComputeAgentDelay(ChatRoom.Configuration.AgentReadingSpeed, NumberOfCharacters, ChatRoom.Agents.Count);
            // A zero delay, as when IsSelected_IsSelectedChanged passes 0 characters, becomes one
            // tick, so a timer still fires almost at once.
            _agentsFinishedReading.OnNext(delay > TimeSpan.Zero ? delay : TimeSpan.FromTicks(1));
        }

        private async void AgentsFinishedReadingTask()
        {
            // An async void method has no caller to observe a failure, so errors are caught and
            // logged with the room Id instead of escaping to the synchronization context.
            try
            {
                await ProcessNewMessageAsync();
            }
            catch (Exception e)
            {
                AnotarLogger.Error(e, $"new message processing failed: ChatRoom.Id='{ChatRoom.Id}'");
            }
        }

        private async void Agents_CollectionChanged(IChangeSet<Agent> Changes)
        {
            // Changes are handled in order, and each participant's handler is awaited before the
            // next one starts; Replace, Moved and Refresh reasons fall through with no action.
            foreach (var change in Changes)
            {
                foreach (var agent in ItemsOf(change))
                {
                    if (change.Reason is ListChangeReason.Add or ListChangeReason.AddRange)
                        await OnParticipantAddedAsync(agent);
                    else if (change.Reason is ListChangeReason.Remove or ListChangeReason.RemoveRange or ListChangeReason.Clear)
                        await OnParticipantRemovedAsync(agent);
                }
            }
        }

        /// <summary>
        /// A new event becomes a System message when it is addressed to this room or to no room
        /// and the room subscribes to its subject; the agents then read it like a new message.
        /// </summary>
        private async void Events_CollectionChanged(IChangeSet<Event> Changes)
        {
            // An event with no ChatRoomId counts for every room whose configuration subscribes to
            // its subject.
            var newEvents = Changes.Where(x => x.Reason is ListChangeReason.Add or ListChangeReason.AddRange)
                                   .SelectMany(x => ItemsOf(x))
                                   .Where(x => (x.ChatRoomId == null || x.ChatRoomId == ChatRoom.Id) && ChatRoom.Configuration.EventSubscriptions.Contains(x.Subject))
                                   .ToList();
            // Each event is stored as a System message under the event's DisplayName, awaited one
            // at a time so the messages keep their order.
            foreach (var newEvent in newEvents)
                await AddSystemMessageAsync(newEvent.Message, newEvent.DisplayName);
            // Needed because Messages_CollectionChanged ignores System messages; the delay uses
            // the total length of the event texts.
            if (newEvents.Count > 0)
                RaiseAgentsFinishedReading(newEvents.Sum(x => x.Message.Length));
        }

        private async void ChatRoom_NameChanged()
        {
            try
            {
                // Failures are logged rather than thrown, because this async void handler has no
                // caller.
                await UpdateIconAsync();
            }
            catch (Exception e)
            {
                AnotarLogger.Error(e, $"chat room icon update failed: ChatRoom.Id='{ChatRoom.Id}'");
            }
        }

        /// <summary>
        /// Pausing the room cancels every request still running for it.
        /// </summary>
        private void ChatRoom_PausedChanged()
        {
            // Reactivating the room neither cancels nor restarts anything here.
            if (!ChatRoom.IsActive)
                _cancellationTokenAggregator.CancelAll();
        }

        /// <summary>
        /// A human message left unanswered while the room was not selected is read once the room
        /// is selected again.
        /// </summary>
        private void IsSelected_IsSelectedChanged(bool IsSelected)
        {
            // Messages is ordered by Creation, so LastOrDefault gives the newest message; an empty
            // room gives null and no reading, and the zero count yields the one-tick delay.
            if (IsSelected && Messages.LastOrDefault()?.AuthorRole == Role.Human)
                RaiseAgentsFinishedReading(0);
        }
    }
}
