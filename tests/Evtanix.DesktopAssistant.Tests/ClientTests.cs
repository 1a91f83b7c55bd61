/*
 * Tests client services without the network: the Realm-backed data wrapper and its search, the
 * event broker, the custom context provider, an embedding cache, the data-folder path helpers,
 * JSON repair of model replies and the file-backed memory store. Each test takes its own random
 * folder from TempFolder. Tests that depend on EVTANIX_APPDATA point it there and clear it in
 * finally. Being in the StandIn collection keeps them from running at the same time as the other
 * classes that set that variable.
 */
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Helpers.JsonRepair;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Memory;
using MongoDB.Bson;

namespace Evtanix.DesktopAssistant.Tests;

[Collection(nameof(StandIn))]
public class ClientTests
{
	/// <summary>
	/// Creates a new, uniquely named folder under the temp path so that no two tests share files.
	/// </summary>
	private static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

	[Fact]
	public async Task RealmWrapper_CreatesThenReloadsTheUser_AndSearchesMessagesAndRooms()
	{
		var path = Path.Combine(TempFolder(), "test.realm");
		var data = new RealmWrapper(path);
		await data.OpenAsync();
		var userId = ObjectId.GenerateNewId();
		// CurrentUser is dereferenced right after a new id is set, so the wrapper is expected to
		// provide a user for any id once it is open.
		data.UserId = userId;
		data.Write(realm =>
		{
			data.CurrentUser!.Name = "Ana";
			var room = realm.Add(new ChatRoom { Name = "Holiday plans" });
			realm.Add(new Message { ChatRoom = room, Text = "Book the train to Lyon" });
			realm.Add(new Message { ChatRoom = room, Text = "Book a hotel" });
		});
		// Closing and opening a new wrapper on the same path checks that the user and the messages
		// were written to the file, not just held in memory.
		data.Close();

		data = new RealmWrapper(path);
		await data.OpenAsync();
		data.UserId = userId;
		Assert.Equal("Ana", data.CurrentUser!.Name);
		// Search is case-insensitive and words combine. "book lyon" needs both words and matches
		// only the train message, while "-lyon" excludes that message and leaves only the hotel
		// one.
		Assert.Equal("Book the train to Lyon", Assert.Single(data.SearchMessages("book lyon")).Text);
		Assert.Equal("Book a hotel", Assert.Single(data.SearchMessages("book -lyon")).Text);
		Assert.Single(data.SearchChatRooms("holiday"));
		Assert.Empty(data.SearchChatRooms("work"));
		data.Close();
	}

	[Fact]
	public async Task EventBroker_DescribesRegisteredSubjectsBeforeTheStoreOpens_AndStoresAnEventAtTheCallersTime()
	{
		Environment.SetEnvironmentVariable("EVTANIX_APPDATA", TempFolder());
		try
		{
			var data = new RealmWrapper(Path.Combine(TempFolder(), "test.realm"));
			// The broker is built before the store opens. Register and Descriptions must work
			// without the store, while AddEvent is called only after OpenAsync and a user id.
			var broker = new EventBroker(data, new HookManager(null!));
			broker.Register("Oven.Hot", "When the oven is hot");
			Assert.Equal("When the oven is hot", broker.Descriptions["Oven.Hot"]);

			await data.OpenAsync();
			data.UserId = ObjectId.GenerateNewId();
			var time = new DateTimeOffset(2024, 5, 1, 12, 0, 0, TimeSpan.Zero);
			// The time passed in, noon UTC on 1 May 2024, is expected as the stored event's
			// Timestamp rather than the moment of the call.
			broker.AddEvent(this, time, "Oven.Hot", "Oven", "The oven is hot");
			Assert.Equal(time, Assert.Single(data.Events!).Timestamp);
			data.Close();
		}
		finally { Environment.SetEnvironmentVariable("EVTANIX_APPDATA", null); }
	}

	[Fact]
	public void CustomContext_DescribesASubjectKeptInATextAndAJsonFileOnce()
	{
		Environment.SetEnvironmentVariable("EVTANIX_APPDATA", TempFolder());
		try
		{
			// GetContextPath(true) is used as a folder prefix. The text and JSON files share the
			// name Garden, and the provider is expected to describe that subject under one key.
			File.WriteAllText(AppUtils.GetContextPath(true) + "Garden.txt", "Tomatoes need sun.");
			File.WriteAllText(AppUtils.GetContextPath(true) + "Garden.json", "{ \"plant\": \"tomato\" }");
			var aggregator = new ContextAggregator();
			// Only the constructor is called; the test expects it to fill the aggregator it is
			// given.
			new CustomContextProvider(aggregator);
			Assert.Equal("Custom context", aggregator.Descriptions["Garden"]);
		}
		finally { Environment.SetEnvironmentVariable("EVTANIX_APPDATA", null); }
	}

	/// <summary>
	/// Embedding service that returns a single one-element vector whatever it is asked, so a
	/// request for two texts leaves the second without a result.
	/// </summary>
	private sealed class FirstOnly : ITextEmbeddingGenerationService
	{
		public IReadOnlyDictionary<string, object?> Attributes { get; } = new Dictionary<string, object?>();

		public Task<IList<ReadOnlyMemory<float>>> GenerateEmbeddingsAsync(IList<string> data, Kernel? kernel = null, CancellationToken cancellationToken = default)
			=> Task.FromResult<IList<ReadOnlyMemory<float>>>([new float[] { 1f }]);
	}

	[Fact]
	public async Task CachedEmbeddings_GiveAnEmptyVectorForATextTheServiceLeftOut()
	{
		var embeddings = await new CachedTextEmbeddingGenerationService(new FirstOnly()).GenerateEmbeddingsAsync(["first", "second"]);
		// The cache is expected to fill the missing second slot with an empty vector, giving
		// lengths 1 and 0.
		Assert.Equal((1, 0), (embeddings[0].Length, embeddings[1].Length));
	}

	[Fact]
	public void AppUtils_PathsEndWithASeparatorUnderTheDataFolder()
	{
		var root = TempFolder();
		Environment.SetEnvironmentVariable("EVTANIX_APPDATA", root);
		try
		{
			// A sandbox path is expected to end with a separator, to lie under the data folder and
			// to exist once asked for.
			var sandbox = AppUtils.GetSandboxedFileSystemPath("room1");
			Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), sandbox);
			Assert.StartsWith(AppUtils.GetAppDataPath(), sandbox);
			Assert.True(Directory.Exists(sandbox));
			// GetDocumentsPath(false) is expected not to create the folder and
			// GetDocumentsPath(true) to create it, so the false call has to come first.
			Assert.False(Directory.Exists(AppUtils.GetDocumentsPath(false)));
			Assert.True(Directory.Exists(AppUtils.GetDocumentsPath(true)));
			Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), AppUtils.GetCustomToolsPath(useBackwardsPathCompatibility: true));
		}
		finally
		{
			Environment.SetEnvironmentVariable("EVTANIX_APPDATA", null);
		}
	}

	[Fact]
	public void JsonRepair_MakesABrokenModelReplyReadable()
	{
		// The reply has leading prose, a code fence, single quotes, a capitalised False, a
		// trailing comma and no closing brace. The repaired text must still deserialize with the
		// speaker and both search terms.
		var reply = "Sure! Here it is:\n```json\n{ 'NextSpeaker': 'Alice', \"ConversationPaused\": False, \"FullTextSearchQuery\": [\"age\", \"born\",], ";
		var repaired = new JsonRepair(JsonRepair.InputType.LLM).RepairJson(reply);
		var response = JsonHelper.Deserialize<PrepareAnswerResponse>(repaired);
		Assert.Equal("Alice", response!.NextSpeaker);
		Assert.Equal(["age", "born"], response.FullTextSearchQuery);
	}

	[Fact]
	public async Task PersistantMemoryStore_SavedRecordsAreFoundAfterReloading()
	{
		var folder = TempFolder();
		// The store is disposed after SaveAsync and then reopened read-only from the same folder,
		// so the match must come from the saved files.
		using (var store = new PersistantMemoryStore(folder, readonlyMode: false))
		{
			await store.CreateCollectionAsync("docs");
			await store.UpsertAsync("docs", MemoryRecord.LocalRecord("a", "apples", null, new float[] { 1, 0, 0 }));
			await store.UpsertAsync("docs", MemoryRecord.LocalRecord("b", "boats", null, new float[] { 0, 1, 0 }));
			await store.SaveAsync();
		}
		using var reloaded = new PersistantMemoryStore(folder, readonlyMode: true);
		Assert.Contains("docs", await reloaded.GetCollectionsAsync().ToListAsync());
		// The query (0.9, 0.1, 0) has a dot product of 0.9 with the apples vector (1, 0, 0) but
		// only 0.1 with boats, so apples is the nearest match.
		var nearest = await reloaded.GetNearestMatchAsync("docs", new float[] { 0.9f, 0.1f, 0 });
		Assert.Equal("apples", nearest!.Value.Item1.Metadata.Text);
	}
}
