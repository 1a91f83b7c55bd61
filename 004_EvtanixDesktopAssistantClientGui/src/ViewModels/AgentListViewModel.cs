/*
 * Backs the agent list screen for the selected chat room: it mirrors every stored agent into view
 * models and splits them into sorted participant and non-participant lists. When ChatRoomWrapper
 * changes, the Realm agent subscription is rebuilt, and Agents feeds both filtered lists through
 * reactive pipelines. Commands wrap the user actions (add, remove, create, edit, delete, clone,
 * import, export), each of which changes the Realm database inside a write transaction. The live
 * pipeline then updates the lists. All subscriptions are held in _cleanup or _agentsSubscription
 * and released by Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using LanguageModelFactory = Evtanix.DesktopAssistant.Client.Services.LanguageModelFactory;
using Evtanix.DesktopAssistant.Core.Data;
using RealmWrapper = Evtanix.DesktopAssistant.Client.Wrappers.RealmWrapper;
using Evtanix.DesktopAssistant.Client.Model;
using ReactiveUI.SourceGenerators;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Uno.Extensions;
using Uno.Extensions.Navigation;
using Evtanix.DesktopAssistant.Client.Gui.Wrappers;
using Realms;
using Evtanix.DesktopAssistant.Core.Helpers;
using System.IO;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class AgentListViewModel : ViewModelBase, IDisposable
{
	private readonly INavigator _navigator;
	private readonly RealmWrapper _realmWrapper;
	private readonly LanguageModelFactory _languageModelFactory;

	/// <summary>
	/// Holds the Realm-to-Agents binding for the current chat room; it is replaced each time the
	/// selected room changes.
	/// </summary>
	IDisposable? _agentsSubscription;
	readonly CompositeDisposable _cleanup = [];
	/// <summary>
	/// Drives AutoRefreshOnObservable so that existing agent view models are re-evaluated; being a
	/// ReplaySubject, it replays earlier values to each new subscription.
	/// </summary>
	private ReplaySubject<bool> _refresh = new ReplaySubject<bool>();
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.AgentListViewModel");
	public ObservableCollectionExtended<AgentViewModel> Agents { get; } = [];
	public ObservableCollectionExtended<AgentViewModel> Participants { get; } = [];
	public ObservableCollectionExtended<AgentViewModel> NonParticipants { get; } = [];
	[Reactive] public partial ChatRoomWrapper? ChatRoomWrapper { get; set; }
	[Reactive] public partial bool IsNonParticipantsExpanded { get; set; } = true;

	public AgentListViewModel(
		INavigator Navigator,
		IDispatcher Dispatcher,
		RealmWrapper RealmWrapper,
		LanguageModelFactory LanguageModelFactory)
	{
		_navigator = Navigator;
		_realmWrapper = RealmWrapper;
		_languageModelFactory = LanguageModelFactory;
		ChatRoomWrapper = ChatRoomWrapper;

		// Initialize is queued on the UI dispatcher rather than called inline, so the
		// subscriptions are set up on the UI thread after construction.
		Dispatcher.ExecuteAsync(Initialize);

		AddCommand = ReactiveCommand.Create<Agent>((agent) => { Add(agent); });
		RemoveCommand = ReactiveCommand.Create<Agent>((agent) => { Remove(agent); });
		CreateAgentCommand = ReactiveCommand.CreateFromTask(CreateAgentAsync);
		DeleteAgentCommand = ReactiveCommand.CreateFromTask<Agent>((agent) => DeleteAgentAsync(agent));
		EditAgentCommand = ReactiveCommand.CreateFromTask<Agent>((agent) => EditAgentAsync(agent));
		ExportAgentCommand = ReactiveCommand.Create<ExportParams>((exportParams) => { ExportAgent(exportParams); });
		CloneAgentCommand = ReactiveCommand.Create<Agent>((agent) => { CloneAgent(agent); });
		ImportAgentCommand = ReactiveCommand.Create<string>((path) => { ImportAgent(path); });
	}

	void Initialize()
	{
		_cleanup.Add(
			// Subscribe to selected chat room
			this.WhenAnyValue(x => x.ChatRoomWrapper)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(x =>
				{
					// Signals a refresh and clears the list before tearing down the old binding,
					// so view models tied to the previous room are dropped.
					_refresh.OnNext(true);
					Agents.Clear();
					_agentsSubscription?.Dispose();
					// When no room is selected, or its agent list is null, no new binding is made
					// and Agents stays empty.
					if (ChatRoomWrapper?.ChatRoom.Agents is not null)
						_agentsSubscription = _realmWrapper.Agents?
							.ToObservableChangeSet<IRealmCollection<Agent>, Agent>()
							.AutoRefreshOnObservable((_) => _refresh)
							.ObserveOn(RxApp.MainThreadScheduler)
							.Transform(agent => new AgentViewModel(agent, ChatRoomWrapper.ChatRoom, _realmWrapper))
							.Bind(Agents)
							.Subscribe();
				})
		);

		// AutoRefresh re-runs the filter whenever an agent's IsParticipant changes, so that agent
		// moves between Participants and NonParticipants. Agents whose Realm object is no longer
		// valid sort as an empty name, so the sort never reads a deleted object.
		_cleanup.Add(
			// Populate Participants
			Agents.ToObservableChangeSet()
				.ObserveOn(RxApp.MainThreadScheduler)
				.AutoRefresh(agent => agent.IsParticipant)
				.Filter(agent => agent.IsParticipant)
				.Sort(SortExpressionComparer<AgentViewModel>.Ascending(x => x.Agent.IsValid ? x.Agent.Name : string.Empty))
				.Bind(Participants)
				.Subscribe()
		);

		_cleanup.Add(
			// Populate NonParticipants
			Agents.ToObservableChangeSet()
				.ObserveOn(RxApp.MainThreadScheduler)
				.AutoRefresh(agent => agent.IsParticipant)
				.Filter(agent => !agent.IsParticipant)
				.Sort(SortExpressionComparer<AgentViewModel>.Ascending(x => x.Agent.IsValid ? x.Agent.Name : string.Empty))
				.Bind(NonParticipants)
				.Subscribe()
		);

		// Throttle waits for 100 ms without changes, so a burst of list updates causes one toggle.
		// With zero participants the non-participant panel opens; otherwise it closes.
		_cleanup.Add(
			// Right panel is visible when no agents are part of the current chatroom
			this.WhenAnyValue(x => x.Participants.Count)
				.Throttle(TimeSpan.FromMilliseconds(100))
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(count => IsNonParticipantsExpanded = count == 0)
		);
	}

	public ReactiveCommand<Agent, Unit> AddCommand { get; }
	public void Add(Agent Agent)
	{
		string s = "user clicked on 'Add agent': " + "Agent.Name='" + Agent.Name + "'";
	    AnotarLogger.Info(s);
		// Realm changes must happen inside a write transaction. With no room selected, the
		// null-conditional makes this a no-op.
		_realmWrapper.Write((realm) =>
		{
			ChatRoomWrapper?.ChatRoom.Agents.Add(Agent);
		});
	}

	public ReactiveCommand<Agent, Unit> RemoveCommand { get; }
	public void Remove(Agent Agent)
	{
		string s = "user clicked on 'Remove agent': " + "Agent.Name='" + Agent.Name + "'";
	    AnotarLogger.Info(s);
		_realmWrapper.Write((realm) =>
		{
			return ChatRoomWrapper?.ChatRoom.Agents.Remove(Agent);
		});
	}

	public ReactiveCommand<Unit, Unit> CreateAgentCommand { get; }
	public async Task CreateAgentAsync()
	{
		string s = "user clicked on 'Create new agent'";
	    AnotarLogger.Info(s);
		var newAgent = new Agent
		{
			Name = "New agent",
			CreatorName = _realmWrapper.CurrentUser.Name,
			Persona = "You are a helpful assistant.",
		};

		var languageModel = _languageModelFactory.TryCreate(newAgent.LanguageModelString, int.MaxValue)!;
		// Sets the default context fraction to at most 8192 tokens of the model's maximum. For
		// example, MaxTokens 32768 gives 0.25, and MaxTokens 4096 gives min(8192, 4096)/4096 =
		// 1.0.
		newAgent.MaxContextWindow = (float)(1.0 * System.Math.Min(8192, languageModel.MaxTokens) / (1.0 * languageModel.MaxTokens));

		// The editor works on the unsaved agent; it is only written to Realm if the editor returns
		// true, so cancelling leaves nothing behind.
		var result = await _navigator.NavigateViewModelForResultAsync<AgentEditorViewModel, bool>(this, qualifier: "!", data: newAgent).AsResult();

		if (result.SomeOrDefault())
		{
			_realmWrapper.Write((realm) => realm.Add(newAgent));
			// Opens the non-participant panel so the new agent is visible, because a newly added
			// agent is not in the room yet.
			IsNonParticipantsExpanded = true;
		}
	}

	public ReactiveCommand<Agent, Unit> DeleteAgentCommand { get; }
	public async Task DeleteAgentAsync(Agent Agent)
	{
		string s = "user clicked on 'Delete agent': " + "Agent.Name='" + Agent.Name + "'";
	    AnotarLogger.Info(s);
		// Removal happens only inside the Delete action's callback; choosing Cancel leaves the
		// agent untouched.
		await _navigator.ShowMessageDialogAsync<string>(this, title: "This is a permanant action and cannot be undone.", content: $"Are you sure you want to delete {Agent.Name}?",
			actions:
			[
				new DialogAction("Delete", () => _realmWrapper.Write((realm) => realm.Remove(Agent))),
				new DialogAction("Cancel"),
			]);
	}

	public ReactiveCommand<Agent, Unit> EditAgentCommand { get; }
	public async Task EditAgentAsync(Agent Agent)
	{
		string s = "user clicked on 'Edit agent'";
	    AnotarLogger.Info(s);
		if (Agent is not null)
		{
			// Edits a clone, so changes made in the editor don't touch the stored object until
			// they are confirmed.
			var newAgent = Agent.Clone();
			var result = await _navigator.NavigateViewModelForResultAsync<AgentEditorViewModel, bool>(this, qualifier: "!", data: newAgent).AsResult();
            if (result.SomeOrDefault())
            {
			    // update: true makes Realm overwrite an existing object with the same primary key
			    // instead of failing on a duplicate.
			    _realmWrapper.Write((realm) => realm.Add(newAgent, update: true));
            }
		}
	}

	public partial class ExportParams
	{
		public Agent Agent;
		public string Path;
	}

	public ReactiveCommand<ExportParams, Unit> ExportAgentCommand { get; }
	public void ExportAgent(ExportParams ExportParams)
	{
		var agent = ExportParams.Agent;
		var path = ExportParams.Path;
		
		// Returns quietly when there is no agent or no target path.
		if (agent is null || string.IsNullOrEmpty(path)) return;

		string s;
	    s = "user clicked on 'Export agent': " + "Agent.Name='" + agent.Name + "', Path='" + path + "'";
	    AnotarLogger.Info(s);
		var Json = JsonHelper.Serialize(agent, Newtonsoft.Json.Formatting.Indented, null);
		// File.WriteAllText creates the file or replaces its whole content.
		File.WriteAllText(path, Json);
	}

	public ReactiveCommand<Agent, Unit> CloneAgentCommand { get; }
	public void CloneAgent(Agent Agent)
	{
		if (Agent is null) return;
		
		string s = "user clicked on 'Clone agent': " + "Agent.Name='" + Agent.Name + "'";
	    AnotarLogger.Info(s);
		var newAgent = Agent.Clone();
		// A fresh primary key, plus a name that does not clash, lets the copy exist alongside the
		// source agent.
		newAgent.Id = ObjectId.GenerateNewId();
		newAgent.Name = FindAvailableName(newAgent.Name);

		_realmWrapper.Write((realm) => realm.Add(newAgent));
		IsNonParticipantsExpanded = true;
	}

	public ReactiveCommand<string, Unit> ImportAgentCommand { get; }
	public void ImportAgent(string Path)
	{
		if (string.IsNullOrEmpty(Path)) return;
		
		string s = "user clicked on 'Import agent': " + "Path='" + Path + "'";
	    AnotarLogger.Info(s);
		var content = File.ReadAllText(Path);
		// Returns without writing anything when the JSON does not yield an agent.
		var agent = JsonHelper.Deserialize<Agent>(content);
		if (agent is null) return;

		agent.Name = FindAvailableName(agent.Name);
		// An imported agent is always added as a new one, even when exported from this database.
		agent.Id = ObjectId.GenerateNewId();
		_realmWrapper.Write((realm) => realm.Add(agent, update: true));
		IsNonParticipantsExpanded = true;
	}

	string FindAvailableName(string Name)
	{
		// Returns the name unchanged if no stored agent uses it, or if Agents is null. Otherwise
		// it appends " #n" until a free name is found. For example, with "Bot" taken and "Bot #1"
		// free, the result is "Bot #1".
		if (_realmWrapper.Agents?.FirstOrDefault(x => x.Name == Name) is null)
		{
			return Name;
		}

		int counter = 1;
		string newName = Name + " #" + counter;
		while (_realmWrapper.Agents?.FirstOrDefault(x => x.Name == newName) is not null)
		{
			newName = Name + " #" + counter++;
		}

		return newName;
	}

	bool disposedValue;
	/// <summary>
	/// disposedValue makes repeated Dispose calls harmless. _agentsSubscription is disposed
	/// separately because it is not part of _cleanup.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposedValue)
		{
			if (disposing)
			{
				_agentsSubscription?.Dispose();
				_cleanup.Dispose();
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
}
