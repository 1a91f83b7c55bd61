/*
 * Backs a dialog that edits one agent. The constructor copies the agent's allowed document paths,
 * context subscriptions and allowed tools into observable working collections. It then subscribes
 * to changes in the agent, its language model and those collections, so the cost figures and token
 * captions are recomputed on the UI scheduler. Ok writes the collections back into the agent and
 * navigates back with true. Cancel navigates back with false without writing them back. All
 * subscriptions live in _cleanup, which Ok, Cancel and Dispose each dispose, ending further
 * recalculation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Uno.Extensions;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class AgentEditorViewModel : ViewModelBase, IDisposable
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.AgentEditorViewModel");
    /// <summary>
    /// Stays false for the whole constructor and is set true as its last step. Each subscription's
    /// SkipWhile drops emissions until then, including the current Count that WhenAnyValue emits on
    /// subscribe.
    /// </summary>
    private readonly bool _isInitialized;
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;
    private readonly AvatarCollection _avatarCollection;
    private readonly LanguageModelFactory _languageModelFactory;
    private readonly AgentCostCalculator _agentCostCalculator;
    /// <summary>
    /// Owns every subscription made in the constructor. After it is disposed, no cost, caption or
    /// working-memory update runs.
    /// </summary>
    private readonly CompositeDisposable _cleanup = [];

    /// <summary>
    /// Filled by UpdateAvatars: the collection's avatar ids, plus a null entry at index 0.
    /// </summary>
    public ObservableCollection<ObjectId?> Avatars { get; } = [];
    public IEnumerable<string> LanguageModels
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public IEnumerable<string> AllDocumentPaths
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public IEnumerable<string> ContextSubjects
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public IDictionary<string, string> ContextDescriptions
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public IEnumerable<string> Tools
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public IDictionary<string, string> ToolDescriptions
    {
        get;
        private set => this.RaiseAndSetIfChanged(ref field, value);
    }
    public Agent? Agent
    {
        get;
        // Also raises a change for AddAvatarCommand. That getter builds a new command each time,
        // so bindings pick up a fresh instance for the new agent.
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            this.RaisePropertyChanged(nameof(AddAvatarCommand));
            this.RaisePropertyChanged(nameof(Agent));
        }
    }
    /// <summary>
    /// Working copies edited by the view. The agent's own sets change only when UpdateAgent copies
    /// these back.
    /// </summary>
    public ObservableCollection<string> AllowedDocumentPaths { get; }
    public ObservableCollection<string> ContextSubscriptions { get; }
    public ObservableCollection<string> AllowedTools { get; }
    [Reactive] public partial string LanguageModelCaption { get; private set; } = "";
    [Reactive] public partial string MaxContextWindowCaption { get; private set; } = "";
    [Reactive] public partial string MaxResponseSizeCaption { get; private set; } = "";
    [Reactive] public partial long MinCreditCost { get; private set; }
    [Reactive] public partial long MaxCreditCost { get; private set; }
    [Reactive] public partial double MinUsdCost { get; private set; }
    [Reactive] public partial double MaxUsdCost { get; private set; }
    [Reactive] public partial string FormattedUsdCost { get; private set; } = "";
    [Reactive] public partial bool IsCapacityExceeded { get; private set; }
    [Reactive] public partial bool CanOk { get; private set; } = true;

    public AgentEditorViewModel(
        INavigator Navigator,
        IDispatcher Dispatcher,
        ICustomerSubscription CustomerSubscription,
        AvatarCollection AvatarCollection,
        Agent? Agent,
        LanguageModelFactory LanguageModelFactory,
        ContextAggregator ContextAggregator,
        DocumentRepository DocumentRepository,
        ToolRegistry ToolRegistry,
        AgentCostCalculator AgentCostCalculator)
    {
        _navigator = Navigator;
        _dispatcher = Dispatcher;
        _avatarCollection = AvatarCollection;
        this.Agent = Agent;
        _languageModelFactory = LanguageModelFactory;
        _agentCostCalculator = AgentCostCalculator;
        LanguageModels = _languageModelFactory.GetAvailableLanguageModelNames(CustomerSubscription.FeatureLevel);
        AllDocumentPaths = DocumentRepository.GetAllPaths();

        var logstr = $"editing agent {Agent.Id}: {JsonHelper.Serialize(Agent)}";
        AnotarLogger.Debug(""+logstr);

        // Avatars is filled before the collections and subscriptions are set up.
        UpdateAvatars();

        // Spreading into new collections means edits here do not touch the agent's sets directly.
        AllowedDocumentPaths = [.. Agent.AllowedDocumentPaths];
        ContextSubscriptions = [.. Agent.ContextSubscriptions];
        AllowedTools = [.. Agent.AllowedTools];

        Agent
            .WhenAnyPropertyChanged()
            .SkipWhile(_ => !_isInitialized)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                UpdateAgentCost();
                UpdateCaption();
            })
            .DisposeWith(_cleanup);

        // A change of language model recalculates MaxContextWindow through UpdateWorkingMemory.
        this
            .WhenAnyValue(x => x.Agent.LanguageModelString)
            .SkipWhile(_ => !_isInitialized)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                UpdateWorkingMemory();
            })
            .DisposeWith(_cleanup);

        // Reacts only to Count changes. Adding or removing items triggers a cost update, but
        // replacing an item at the same count does not.
        AllowedDocumentPaths
            .WhenAnyValue(x => x.Count)
            .SkipWhile(_ => !_isInitialized)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                UpdateAgentCost();
            })
            .DisposeWith(_cleanup);

        ContextSubscriptions
            .WhenAnyValue(x => x.Count)
            .SkipWhile(_ => !_isInitialized)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                UpdateAgentCost();
            })
            .DisposeWith(_cleanup);

        AllowedTools
            .WhenAnyValue(x => x.Count)
            .SkipWhile(_ => !_isInitialized)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                UpdateAgentCost();
            })
            .DisposeWith(_cleanup);

        // Loads the context and tool lists and computes the first cost and caption, since the
        // subscriptions skip their initial values. The call is not awaited, so _isInitialized may
        // be set before this block runs.
        _dispatcher.ExecuteAsync(() =>
        {
            ContextSubjects = ContextAggregator.Subjects;
            ContextDescriptions = ContextAggregator.Descriptions;
            Tools = ToolRegistry.Keys;
            ToolDescriptions = ToolRegistry.Descriptions;

            UpdateAgentCost();
            UpdateCaption();
        });

        _isInitialized = true;
    }

    /// <summary>
    /// Clears each agent set and refills it from the matching working collection with UnionWith, so
    /// any duplicates in a collection collapse to one entry.
    /// </summary>
    private void UpdateAgent()
    {
        if (Agent is null)
        {
            return;
        }

        Agent.AllowedDocumentPaths.Clear();
        Agent.AllowedDocumentPaths.UnionWith(AllowedDocumentPaths);

        Agent.ContextSubscriptions.Clear();
        Agent.ContextSubscriptions.UnionWith(ContextSubscriptions);

        Agent.AllowedTools.Clear();
        Agent.AllowedTools.UnionWith(AllowedTools);
    }

    private void UpdateCaption()
    {
        if (Agent is null)
        {
            return;
        }

        var languageModel = _languageModelFactory.Create(Agent.LanguageModelString, int.MaxValue);

        LanguageModelCaption = $"Max: {languageModel.MaxTokens} tokens\nTool support: {(languageModel.SupportsFunctionCall ? "native" : "delegated")}";

        // The casts truncate. For example, MaxContextWindow 0.5 with MaxTokens 16000 gives 8000
        // tokens, and MaxResponseSize 0.25 of that gives 2000 tokens.
        var maxContextWindowInTokens = (int)(Agent.MaxContextWindow * languageModel.MaxTokens);
        var maxResponseSizeInTokens = (int)(Agent.MaxResponseSize * maxContextWindowInTokens);

        MaxContextWindowCaption = $"{maxContextWindowInTokens} tokens";
        MaxResponseSizeCaption = $"{maxResponseSizeInTokens} tokens";
    }

    /// <summary>
    /// Copies the working collections into the agent first, so the calculator prices the current
    /// selections rather than the saved ones.
    /// </summary>
    private void UpdateAgentCost()
    {
        if (Agent is null)
        {
            return;
        }

        UpdateAgent();
        (MinCreditCost, MaxCreditCost) = _agentCostCalculator.CalculateCreditCost(Agent);
        // Credits are divided by one billion to get dollars. For example, 2,500,000 credits
        // becomes 0.0025, shown as $0.0025 by the F4 format.
        MinUsdCost = MinCreditCost / 1_000_000_000.0;
        MaxUsdCost = MaxCreditCost / 1_000_000_000.0;

        // Only a zero maximum gives the free text. A zero minimum with a nonzero maximum still
        // shows a range.
        if (MaxCreditCost == 0)
        {
            FormattedUsdCost = $"Cost per request: $0 (free)";
        }
        else
        {
            FormattedUsdCost = $"Cost per request: ${MinUsdCost:F4} to ${MaxUsdCost:F4} (included in subscription)";
        }

        // True only when the minimum exceeds the maximum. CanOk is its negation, so Ok is enabled
        // whenever the range is ordered.
        IsCapacityExceeded = MinUsdCost > MaxUsdCost;

        CanOk = !IsCapacityExceeded;
    }

    private void UpdateWorkingMemory()
    {
        if (Agent is null)
        {
            return;
        }

        // TryCreate is used so an unrecognised model string leaves MaxContextWindow unchanged,
        // whereas UpdateCaption calls Create.
        var languageModel = _languageModelFactory.TryCreate(Agent.LanguageModelString, int.MaxValue);
        if (languageModel is null)
        {
            return;
        }

        // Caps the window at 8192 tokens, expressed as a fraction of the model's maximum. With
        // MaxTokens 128000 this gives 8192/128000 = 0.064. With MaxTokens 4096 the minimum is 4096
        // itself, giving 1.0. The double cast keeps the division fractional.
        Agent.MaxContextWindow = (float)((double)Math.Min(1024 * 8, languageModel.MaxTokens) / languageModel.MaxTokens);
    }

    private void UpdateAvatars()
    {
        Avatars.Clear();
        Avatars.AddRange(_avatarCollection.GetAvatarIds().Select(x => (ObjectId?)x));
        Avatars.Insert(0, null);
    }

    /// <summary>
    /// Expression-bodied, so every read creates a new command that wraps AddAvatar.
    /// </summary>
    public ReactiveCommand<string, Unit> AddAvatarCommand =>
        ReactiveCommand.Create<string>(AddAvatar);

    /// <summary>
    /// The avatar list is refreshed and the new id assigned to the agent only when AddAvatar
    /// returns an id. The agent is assumed to be non-null here.
    /// </summary>
    public void AddAvatar(string Path)
    {
        var logstr = $"user clicked on 'Add Avatar': Path='{Path}'";
        AnotarLogger.Info(""+logstr);
        var newId = _avatarCollection.AddAvatar(Path);
        if (newId.HasValue)
        {
            UpdateAvatars();
            Agent!.AvatarId = newId.Value;
        }
    }

    public ReactiveCommand<Unit, Unit> CancelCommand =>
        ReactiveCommand.CreateFromTask(CancelAsync);

    /// <summary>
    /// Disposes the subscriptions before navigating, so nothing recalculates while the dialog
    /// closes. The agent's sets are left as UpdateAgentCost last wrote them.
    /// </summary>
    public async Task CancelAsync()
    {
        _cleanup.Dispose();
        var logstr = $"user clicked on 'Cancel'";
        AnotarLogger.Info(""+logstr);
        await _navigator.NavigateBackWithResultAsync(this, false);
    }

    public ReactiveCommand<Unit, Unit> OkCommand =>
        ReactiveCommand.CreateFromTask(OkAsync);

    /// <summary>
    /// Writes the working collections back without recalculating cost, then returns true to the
    /// caller.
    /// </summary>
    public async Task OkAsync()
    {
        _cleanup.Dispose();

        var logstr = $"user clicked on 'Ok'";
        AnotarLogger.Info(""+logstr);
        if (Agent is not null)
        {
            UpdateAgent();
            logstr = $"new agent configuration: {JsonHelper.Serialize(Agent)}";
            AnotarLogger.Trace(""+logstr);
        }

        await _navigator.NavigateBackWithResultAsync(this, true);
    }

    /// <summary>
    /// disposedValue makes repeated calls do nothing. Disposing _cleanup here is harmless even
    /// after Ok or Cancel has already disposed it.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _cleanup.Dispose();
            }

            disposedValue = true;
        }
    }

    private bool disposedValue;
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
