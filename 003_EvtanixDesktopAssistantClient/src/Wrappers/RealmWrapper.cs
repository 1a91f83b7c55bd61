/*
 * Keeps the database path and, after OpenAsync, the main Realm instance and the live query
 * collections built from it. GetMainInstance, Write, FindMedia, the UserId setter and
 * SearchMessages all go through that instance and throw a RealmWrapperException until it is
 * opened. GetTransientInstance opens a separate instance of the same file on each call. Message
 * and room searches filter in memory with Matches, which compares whole sanitized words.
 */
using Evtanix.DesktopAssistant.Client.Exceptions;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using MongoDB.Bson;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Realms;

namespace Evtanix.DesktopAssistant.Client.Wrappers;

/// <summary>
/// The program's database: the main instance, opened on the UI thread, and the live collections
/// and user that the views and services share.
/// </summary>
public partial class RealmWrapper : ReactiveObject
{
	private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.RealmWrapper");

	private readonly string _path;
	private Realm? _mainInstance;

	public RealmWrapper(string Path)
	{
		_path = Path;
	}

	/// <summary>
	/// True before OpenAsync as well as after Close has disposed the instance.
	/// </summary>
	public bool IsClosed => _mainInstance is null || _mainInstance.IsClosed;

	[Reactive] public partial IRealmCollection<Agent>? Agents { get; private set; }
	[Reactive] public partial IRealmCollection<ChatRoom>? ChatRooms { get; private set; }
	[Reactive] public partial IRealmCollection<Event>? Events { get; private set; }
	[Reactive] public partial IRealmCollection<Media>? Medias { get; private set; }
	[Reactive] public partial IRealmCollection<ChatRoom>? RelocatedChatRooms { get; private set; }
	[Reactive] public partial User? CurrentUser { get; private set; }
	[Reactive] public partial int FeatureLevel { get; set; }

	/// <summary>
	/// Setting the signed-in user's id loads that user, or creates it on first sign-in.
	/// </summary>
	public ObjectId? UserId
	{
		get => CurrentUser?.Id;
		set
		{
			if (value is null)
			{
				CurrentUser = null;
				return;
			}
			// Find and Add run in one write transaction, so the first sign-in stores a user with
			// the default name and later sign-ins reuse the stored record.
			CurrentUser = Write(realm => realm.Find<User>(value) ?? realm.Add(new User { Id = value.Value, Name = Core.Constants.DEFAULT_USER_NAME }));
			// UserId is not itself reactive, so its change is raised by hand after CurrentUser is
			// set.
			this.RaisePropertyChanged();
		}
	}

	public Task OpenAsync()
	{
		AnotarLogger.Info($"opening database: Path='{_path}'");
		try
		{
			_mainInstance = Realm.GetInstance(_path);
		}
		catch (Exception e)
		{
			throw new RealmWrapperException($"cannot open database '{_path}'", e);
		}
		// Realm query results stay live, so these collections follow later writes without being
		// rebuilt.
		Agents = _mainInstance.All<Agent>().Where(x => !x.IsArchived).AsRealmCollection();
		ChatRooms = _mainInstance.All<ChatRoom>().Where(x => !x.IsArchived).OrderByDescending(x => x.LastActivity).AsRealmCollection();
		Events = _mainInstance.All<Event>().AsRealmCollection();
		Medias = _mainInstance.All<Media>().AsRealmCollection();
		RelocatedChatRooms = _mainInstance.All<ChatRoom>().Where(x => !x.IsArchived && x.Configuration.SandboxedFileSystemPath != "").AsRealmCollection();
		return Task.CompletedTask;
	}

	public void Close()
	{
		_mainInstance?.Dispose();
	}

	public Realm GetMainInstance() => _mainInstance ?? throw new RealmWrapperException("the database is not open");

	public Realm GetTransientInstance() => Realm.GetInstance(_path);

	public void Write(Action<Realm> Action)
	{
		var realm = GetMainInstance();
		// Realm commits the transaction when Action returns. If Action throws, the exception
		// propagates and nothing is committed.
		realm.Write(() => Action(realm));
	}

	public T Write<T>(Func<Realm, T> Function)
	{
		var realm = GetMainInstance();
		return realm.Write(() => Function(realm));
	}

	public Media? FindMedia(string Hash) => GetMainInstance().Find<Media>(Hash);

	/// <summary>
	/// Messages of non-archived rooms holding every keyword of the query (a keyword starting with
	/// '-' must be absent), newest first.
	/// </summary>
	public IEnumerable<Message> SearchMessages(string Query)
		=> GetMainInstance().All<Message>().ToList().Where(x => x.ChatRoom is { IsArchived: false } && Matches(x.Text, Query)).OrderByDescending(x => x.Creation);

	public IEnumerable<ChatRoom> SearchChatRooms(string Query)
		=> ChatRooms?.Where(x => Matches(x.Name, Query)) ?? [];

	private static bool Matches(string Text, string Query)
	{
		// Example: if sanitizing leaves the words unchanged, the query "cat -dog" matches "The cat
		// sat" but not "cat and dog". Text words are compared case-insensitively.
		var words = RealmHelper.SanitizeFullTextSearchQuery(Query, false).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// An empty query, or one made only of excluded words, matches nothing rather than
		// everything.
		if (words.All(w => w.StartsWith('-'))) return false;
		var textWords = RealmHelper.SanitizeFullTextSearchQuery(Text ?? "", true).Split(' ').ToHashSet(StringComparer.OrdinalIgnoreCase);
		return words.All(w => w.StartsWith('-') ? !textWords.Contains(w[1..]) : textWords.Contains(w));
	}
}
