/*
 * Drives the main chat screen by wiring reactive subscriptions to sign-in state, subscription
 * state, chat room and menu selection, and the search box, and by exposing commands that create,
 * archive, favorite and open chat rooms. Selection is the shared state: SelectedChatRoom and
 * SelectedMenuItem clear each other, and the room handler passes the matching wrapper to
 * ChatRoomViewModel, routes to the chat room page and remaps the sandboxed drive. Stored objects
 * are changed inside Data.Write calls. Several steps wait briefly before setting the selection so
 * the handler sees the newly written room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MongoDB.Bson;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Uno.Extensions;
using Uno.Extensions.Navigation;
using Evtanix.DesktopAssistant.Client.Gui.Services;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class ChatViewModel : ViewModelBase
{
	private readonly IDispatcher _dispatcher;
	private readonly INavigator _navigator;
	/// <summary>
	/// Hides the base logger with one named after this class's full type name, so its entries can
	/// be told apart.
	/// </summary>
	private static new readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType?.FullName);

	public RealmWrapper Data { get; }
	public IUserAuthentication UserAuthentication { get; }
	public IUserQuota UserQuota { get; }
	public ICustomerSubscription CustomerSubscription { get; }
	public InfoDisplayViewModel InfoDisplayViewModel { get; }
	public WorkExecutorViewModel WorkExecutorViewModel { get; }
	public ChatRoomViewModel ChatRoomViewModel { get; }
	public ConfigurationViewModel ConfigurationViewModel { get; }
	public ChatRoomWrapperManager ChatRoomWrapperManager { get; }

	/// <summary>
	/// Selecting a room opens it and maps the drive to it; setting null unmaps the drive and does
	/// not navigate.
	/// </summary>
	[Reactive]
	public partial ChatRoom SelectedChatRoom { get; set; }

	[Reactive]
	public partial bool IsChatRoomSelected { get; set; }

	/// <summary>
	/// Any non-null value routes to the configuration page and clears SelectedChatRoom.
	/// </summary>
	[Reactive]
	public partial object SelectedMenuItem { get; set; }

	[Reactive]
	public partial string SearchQuery { get; set; } = string.Empty;

	[Reactive]
	public partial IEnumerable<SearchResult> SearchSuggestions { get; private set; } = Enumerable.Empty<SearchResult>();

	[Reactive]
	public partial bool IsEmptyProfileTeachingTipOpen { get; set; }

	/// <summary>
	/// Set before the one-minute wait, so another true subscription value during that wait does not
	/// schedule a second tip.
	/// </summary>
	[Reactive]
	public partial bool IsEmptyProfileTeachingTipAlreadyShown { get; set; }

	public ChatViewModel(
		IDispatcher Dispatcher,
		INavigator Navigator,
		IUserAuthentication UserAuthentication,
		IUserQuota UserQuota,
		ICustomerSubscription CustomerSubscription,
		InfoDisplayViewModel InfoDisplayViewModel,
		WorkExecutorViewModel WorkExecutorViewModel,
		ChatRoomViewModel ChatRoomViewModel,
		ConfigurationViewModel ConfigurationViewModel,
		RealmWrapper RealmWrapper,
		ChatRoomWrapperManager ChatRoomWrapperManager,
		ContextAggregator ContextAggregator,
		DocumentRepository DocumentRepository,
		MediaSummarizer MediaSummarizer,
		SandboxedFileSystemDriveMapper SandboxedFileSystemDriveMapper,
		IInfoDisplay? InfoDisplay = null)
	{
		_dispatcher = Dispatcher;
		_navigator = Navigator;
		this.UserAuthentication = UserAuthentication;
		this.UserQuota = UserQuota;
		this.CustomerSubscription = CustomerSubscription;
		this.InfoDisplayViewModel = InfoDisplayViewModel;
		this.WorkExecutorViewModel = WorkExecutorViewModel;
		this.ChatRoomViewModel = ChatRoomViewModel;
		this.ConfigurationViewModel = ConfigurationViewModel;
		Data = RealmWrapper;
		this.ChatRoomWrapperManager = ChatRoomWrapperManager;
		// Runs on the dispatcher after construction. It first replaces an empty or "User"
		// placeholder name with the authenticated display name. It then creates a room when the
		// user has none, so the screen never starts without a chat.
		_ = _dispatcher.ExecuteAsync(() =>
		{
			if (Data.CurrentUser is not null)
			{
				// Initialize user name if necessary
				if (string.IsNullOrEmpty(Data.CurrentUser.Name) || Data.CurrentUser.Name == "User")
				{
					if (UserAuthentication.DisplayName is not null)
					{
						AnotarLogger.Info("initializing user name to '{0}'", UserAuthentication.DisplayName);
						Data.Write(realm => { Data.CurrentUser.Name = UserAuthentication.DisplayName; });
					}
				}
			}
			if (Data.CurrentUser is not null && Data.ChatRooms is not null && Data.ChatRooms.Count() == 0)
			{
				this.CreateChatRoom();
			}
		});

		// Navigation
		UserAuthentication.WhenAnyValue(x => x.IsAuthenticated).ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (isAuthenticated) => {
			// Losing authentication leaves this view by navigating back.
			if (!isAuthenticated)
			{
				// Back to sign-in
				await _navigator.NavigateBackAsync(this);
			}
		});
		CustomerSubscription.WhenAnyValue(x => x.IsSubscribed).ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (isSubscribed) => {
			// Only a value equal to false opens the subscribe dialog, and only true starts the
			// update.
			if (isSubscribed == false)
			{
				// Subscribe to chat
				var result = await _navigator.NavigateViewModelForResultAsync<SubscribeViewModel, bool>(this).AsResult();
				// A dismissed dialog with no result gives the default false, so it signs the user
				// out just like a refusal.
				if (result.SomeOrDefault() == false)
				{
					await this.UserAuthentication.SignOutAsync();
				}
			}
			else if (isSubscribed == true)
			{
				// Update documents on launch
				await DocumentRepository.UpdateAsync();
				// Both updates are awaited in turn, so the one-minute tip delay starts only after
				// they finish.
				await MediaSummarizer.UpdateSummariesAsync();
				// show a teaching tip for the user profile if empty after 1 minutes
				// only do it for the first time the user is authenticated
				if (Data.CurrentUser is not null &&
					!this.IsEmptyProfileTeachingTipAlreadyShown &&
					string.IsNullOrEmpty(Data.CurrentUser.Role) &&
					string.IsNullOrEmpty(Data.CurrentUser.Description))
				{
					// set the flag to prevent showing the teaching tip again
					this.IsEmptyProfileTeachingTipAlreadyShown = true;
					await Task.Delay(1000 * 60 /* 1 minute */);
					// show the teaching tip
					this.IsEmptyProfileTeachingTipOpen = true;
				}
			}
		});
		this.WhenAnyValue(x => x.SelectedChatRoom).ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (selectedChatRoom) => {
			// A room that is no longer valid is handled exactly like no selection.
			if (selectedChatRoom is not null && !selectedChatRoom.IsValid) selectedChatRoom = null;
			this.IsChatRoomSelected = selectedChatRoom is not null;
			// With no menu item and no room selected, the chat room view still holds the last
			// room; reselecting it re-runs this handler with a non-null value, hence the early
			// return. An archived room is not brought back.
			if (this.SelectedMenuItem is null && selectedChatRoom is null && ChatRoomViewModel.ChatRoomWrapper?.ChatRoom is { IsArchived: false })
			{
				// Restore the selected chat room from the chat room view. This happens when the user
				// navigates from the config page using the menu.
				this.SelectedChatRoom = ChatRoomViewModel.ChatRoomWrapper.ChatRoom;
				return;
			}
			if (selectedChatRoom is not null)
			{
				// Reset the selected menu item without navigating to it
				this.SelectedMenuItem = null;
			}
			// Marks the room already held by the chat room view as selected only if it is the room
			// now chosen; otherwise it is deselected.
			if (ChatRoomViewModel.ChatRoomWrapper is not null)
			{
				ChatRoomViewModel.ChatRoomWrapper.IsSelected = ChatRoomViewModel.ChatRoomWrapper.ChatRoom == selectedChatRoom;
			}
			if (selectedChatRoom is null)
			{
				// Clears the drive mapping and skips navigation.
				SandboxedFileSystemDriveMapper.MapAsync(null);
				return;
			}

			AnotarLogger.Info("selected chat room changed: Id='{0}', UnreadMessages='{1}'", selectedChatRoom.Id, selectedChatRoom.UnreadMessages);
			// Opening a room marks all its messages as read.
			Data.Write(realm =>
			{
				selectedChatRoom.UnreadMessages = 0;
			});

			// Chat room
			var chatRoomWrapper = ChatRoomWrapperManager.GetWrapper(selectedChatRoom.Id);
			// Without a wrapper the room is not opened, and the previous wrapper stays deselected.
			if (chatRoomWrapper is null)
			{
				AnotarLogger.Warn("chat room wrapper not found: Id='{0}'", selectedChatRoom.Id);
				return;
			}
			ChatRoomViewModel.ChatRoomWrapper = chatRoomWrapper;
			ChatRoomViewModel.ChatRoomWrapper.IsSelected = true;
			// Navigation is awaited before the drive is mapped to the new room.
			await _navigator.NavigateRouteAsync(this, "./MainFrame/ChatRoom", data: ChatRoomViewModel);
			SandboxedFileSystemDriveMapper.MapAsync(selectedChatRoom);
		});
		this.WhenAnyValue(x => x.SelectedMenuItem).ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (selectedMenuItem) => {
			if (selectedMenuItem is not null)
			{
				// Configuration
				SelectedChatRoom = null;
				AnotarLogger.Info($"selected menu item changed: {selectedMenuItem}");
				await _navigator.NavigateRouteAsync(this, "./MainFrame/Configuration", data: ConfigurationViewModel);
			}
		});

		// Waits for 500 ms without changes, so typing "hello" quickly triggers one update for
		// "hello", not five.
		this.WhenAnyValue(x => x.SearchQuery).Throttle(TimeSpan.FromMilliseconds(500)).ObserveOn(RxApp.MainThreadScheduler).Subscribe(query =>
		{
			UpdateSearchSuggestions(query);
		});
	}

	/// <summary>
	/// Each read of this property builds a new command.
	/// </summary>
	public ReactiveCommand<(ObjectId ChatRoomId, ObjectId? MessageId), bool> NavigateToChatRoomCommand => ReactiveCommand.CreateFromTask<(ObjectId ChatRoomId, ObjectId? MessageId), bool>(NavigateToChatRoomAsync);
	public async Task<bool> NavigateToChatRoomAsync((ObjectId ChatRoomId, ObjectId? MessageId) Destination)
	{
		AnotarLogger.Info("navigating to chat room: ChatRoomId='{0}', MessageId='{1}'", Destination.ChatRoomId, Destination.MessageId);
		var chatRoomWrapper = ChatRoomWrapperManager.GetWrapper(Destination.ChatRoomId);
		if (chatRoomWrapper is null)
		{
			return false;
		}

		if (Destination.MessageId.HasValue)
		{
			// Set before the room is selected, so the room opens with that message chosen; it is
			// null if no message has that Id.
			chatRoomWrapper.SelectedMessage = chatRoomWrapper.ChatRoom.Messages.FirstOrDefault(x => x.Id == Destination.MessageId);
		}

		// small delay because of realm
		await Task.Delay(100);
		SelectedChatRoom = chatRoomWrapper.ChatRoom;

		// here as well because ObserveOn defers execucion and realm gets confused with UI thread
		await Task.Delay(100);
		// Returns true once the selection is set, even if the message Id matched nothing.
		return true;
	}

	public ReactiveCommand<Unit, Unit> SignOutCommand => ReactiveCommand.CreateFromTask(SignOutAsync);
	private async Task SignOutAsync()
	{
		AnotarLogger.Info("user clicked on 'Sign out'");
		// Clearing the selection first unmaps the drive before the sign-out can navigate away.
		SelectedChatRoom = null;
		await UserAuthentication.SignOutAsync();
	}

	public ReactiveCommand<Unit, Unit> RefreshQuotaCommand => ReactiveCommand.CreateFromTask(RefreshQuotaAsync);
	private async Task RefreshQuotaAsync()
	{
		AnotarLogger.Info("user clicked on 'Refresh quota'");

		await UserQuota.RefreshQuotaAsync();
	}

	public ReactiveCommand<Unit, Unit> EditUserCommand => ReactiveCommand.CreateFromTask(EditUserAsync);
	public async Task EditUserAsync()
	{
		if (Data.CurrentUser is not null)
		{
			AnotarLogger.Info("user clicked on 'Edit user': User.Id='{0}'", Data.CurrentUser.Id);
			// Edits a clone, so cancelling leaves the stored user untouched. On confirm, only
			// avatar, name, role and description are copied back.
			var newUser = Data.CurrentUser.Clone();
			if ((await _navigator.NavigateViewModelForResultAsync<UserEditorViewModel, bool>(this, data: newUser).AsResult()).SomeOrDefault())
			{
				Data.Write(realm =>
				{
					Data.CurrentUser.AvatarId = newUser.AvatarId;
					Data.CurrentUser.Name = newUser.Name;
					Data.CurrentUser.Role = newUser.Role;
					Data.CurrentUser.Description = newUser.Description;
				});
			}
		}
	}

	public ReactiveCommand<Unit, Unit> CreateChatRoomCommand => ReactiveCommand.Create(CreateChatRoom);
	/// <summary>
	/// The room's configuration is a clone of the user's default, so later room changes do not
	/// alter the default.
	/// </summary>
	public async void CreateChatRoom()
	{
		AnotarLogger.Info("user clicked on 'Create new chat room'");
		var newChatRoom = new ChatRoom
		{
			Name = "New chat",
			Configuration = Data.CurrentUser.DefaultChatRoomConfiguration.Clone()
		};
		// Keeps the object returned by the write, not the unsaved instance, as the one to select.
		newChatRoom = Data.Write(realm => realm.Add(newChatRoom));
		// Wait 0.1 second for realm to process stuff
		await Task.Delay(100);
		SelectedChatRoom = newChatRoom;
		AnotarLogger.Info("new chat room created: Id='{0}'", newChatRoom.Id);
	}

	public ReactiveCommand<Unit, Unit> ArchiveSelectedChatRoomCommand => ReactiveCommand.Create(ArchiveSelectedChatRoom);
	public void ArchiveSelectedChatRoom()
	{
		AnotarLogger.Info("user clicked on 'Archive selected chat room'");
		if (SelectedChatRoom is null) return;
		// Wraps the single selection so it uses the same archive path as a multi-room archive.
		ArchiveChatRooms(new[] { SelectedChatRoom });
	}

	public ReactiveCommand<IEnumerable<ChatRoom>, Unit> ArchiveChatRoomsCommand => ReactiveCommand.CreateFromTask<IEnumerable<ChatRoom>>(ArchiveChatRoomsAsync);
	public async Task ArchiveChatRoomsAsync(IEnumerable<ChatRoom> ChatRooms)
	{
		AnotarLogger.Info("user clicked on 'Archive chat rooms'");
		// Zero rooms does nothing and one room is archived at once. More than one asks first;
		// "Delete" archives them and "Cancel" does nothing.
		if (ChatRooms.Count() == 0) return;
		if (ChatRooms.Count() == 1)
		{
			// Delete 1 chat room without confirmation
			ArchiveChatRooms(ChatRooms);
		}
		else
		{
			var deleteAnswer = await _navigator.ShowMessageDialogAsync<string>(this,
				null,
				"This is a permanant action and cannot be undone.",
				$"Are you sure you want to delete {ChatRooms.Count()} chat rooms?",
				null,
				null,
				null,
				new[]
				{
					new DialogAction("Delete", () => ArchiveChatRooms(ChatRooms), null),
					new DialogAction("Cancel", null, null)
				}
			);
		}
	}
	private void ArchiveChatRooms(IEnumerable<ChatRoom> ChatRooms)
	{
		// True when the rooms passed cover every stored room. For example, with 3 stored rooms and
		// 3 passed, it is true, so a fresh "New chat" is added afterwards.
		bool isAlreadyEmpty = Data.ChatRooms.Count() <= ChatRooms.Count();
		// Generated up front so the log entry can name the room before it is written.
		ObjectId newId = ObjectId.GenerateNewId();
		if (isAlreadyEmpty)
		{
			AnotarLogger.Info($"archiving last chat rooms and creating a new one: Archived.Count={ChatRooms.Count()}, Created.Id='{newId}'");
		}
		else
		{
			AnotarLogger.Info($"archiving chat rooms: Archived.Count={ChatRooms.Count()}");
		}
		// Moves the selection before archiving, so the handler never keeps an archived room open.
		// When every room is archived, this is null and the drive is unmapped.
		SelectedChatRoom = Data.ChatRooms.FirstOrDefault(x => !ChatRooms.Contains(x));
		foreach (var toArchive in ChatRooms)
		{
			// Each room is updated in its own write.
			Data.Write(realm =>
			{
				toArchive.IsActive = false;
				toArchive.IsArchived = true;
			});
		}
		if (isAlreadyEmpty)
		{
			// The replacement room is stored but not selected here.
			Data.Write(realm => realm.Add(new ChatRoom { Id = newId, Name = "New chat", Configuration = Data.CurrentUser.DefaultChatRoomConfiguration.Clone() }));
		}
	}

	public ReactiveCommand<IEnumerable<ChatRoom>, Unit> FavoriteChatRoomsCommand => ReactiveCommand.Create<IEnumerable<ChatRoom>>(FavoriteChatRooms);
	public void FavoriteChatRooms(IEnumerable<ChatRoom> ChatRooms)
	{
		AnotarLogger.Info("user clicked on 'Favorite chat rooms'");
		// An empty selection does nothing and is not written.
		if (ChatRooms.Count() == 0) return;
		foreach (var chatRoom in ChatRooms)
		{
			Data.Write(realm => chatRoom.IsFavorite = true);
		}
	}

	public ReactiveCommand<IEnumerable<ChatRoom>, Unit> UnfavoriteChatRoomsCommand => ReactiveCommand.Create<IEnumerable<ChatRoom>>(UnfavoriteChatRooms);
	public void UnfavoriteChatRooms(IEnumerable<ChatRoom> ChatRooms)
	{
		AnotarLogger.Info("user clicked on 'Unfavorite chat rooms'");
		if (ChatRooms.Count() == 0) return;
		foreach (var chatRoom in ChatRooms)
		{
			Data.Write(realm => chatRoom.IsFavorite = false);
		}
	}

	public ReactiveCommand<string, Unit> UpdateSearchSuggestionsCommand => ReactiveCommand.Create<string>(UpdateSearchSuggestions);
	public void UpdateSearchSuggestions(string Query)
	{
		// Queries under two characters clear the suggestions: "a" clears, "ab" searches.
		if (String.IsNullOrWhiteSpace(Query) || Query.Length < 2)
		{
			SearchSuggestions = Enumerable.Empty<SearchResult>();
			return;
		}

		AnotarLogger.Trace("updating search suggestions: Query='" + Query + "'");

		// Sometimes we get several messages for the same chat room, probably because of the stemmer.
		// We want distinct messages but include all the matching chat rooms.
		var messages = Data.SearchMessages(Query).Take(100);

		// Room-name matches are capped at 100, the same limit as message matches.
		var chatRooms = Data.SearchChatRooms(Query).Take(100);
		// Room Ids already covered by a message hit. Those rooms are dropped from the name-only
		// results, so each room shows either as a bare room or through its messages. For example,
		// if room A matches by name and by a message and room B only by name, the results are B
		// with no message plus A's message results.
		var chatRoomIds = messages.Select(x => x.ChatRoom.Id).Distinct().ToHashSet();
		var chatRoomsWithoutMessages = chatRooms.Where(x => !chatRoomIds.Contains(x.Id));
		// The sanitized query is split into words that are passed to every result; repeated spaces
		// give no empty words.
		string[] keywords = RealmHelper.SanitizeFullTextSearchQuery(Query, true).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		IEnumerable<SearchResult> results = chatRoomsWithoutMessages.Select(x => new SearchResult(x, null, keywords));
		// Union drops results that are equal under SearchResult's equality. The whole sequence
		// stays deferred and is evaluated each time SearchSuggestions is enumerated.
		results = results.Union(messages.Select(x => new SearchResult(x.ChatRoom, x, keywords)));

		SearchSuggestions = results;
	}
}
