using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using MongoDB.Bson;
using Realms;

namespace Evtanix.DesktopAssistant.Tests;

public class CoreTests
{
	/// <summary>
	/// Returns a random path in the temp folder without creating anything there; Bond and Realm
	/// create the file on first use.
	/// </summary>
	private static string TempFile() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	[Fact]
	public void BondUtils_SavedConfigurationLoadsBack_AndBadFilesGiveDefaults()
	{
		var path = TempFile();
		var configuration = new InstanceConfiguration { VisualTheme = VisualTheme.Dark, OllamaServerUrl = "http://127.0.0.1:1", MappedDrive = MappedDrive.Z };
		configuration.ExternalModelProviders.Add(new ExternalModelProvider { Name = "local", Url = "http://127.0.0.1:2", Models = { new ExternalModel { Name = "m", MaxTokens = 100, SupportsFunctionCall = true } } });
		// Enums, strings and a nested provider with its model list are saved and then compared
		// field by field after loading.
		BondUtils.Save(path, configuration);

		var loaded = BondUtils.LoadOrCreate<InstanceConfiguration>(path);
		Assert.Equal(VisualTheme.Dark, loaded.VisualTheme);
		Assert.Equal(MappedDrive.Z, loaded.MappedDrive);
		Assert.Equal("http://127.0.0.1:1", loaded.OllamaServerUrl);
		var model = Assert.Single(Assert.Single(loaded.ExternalModelProviders).Models);
		Assert.Equal(("m", 100, true), (model.Name, model.MaxTokens, model.SupportsFunctionCall));

		// Overwriting the file with bytes that are not a saved configuration is expected to give
		// default values instead of an error. A path with no file behind it is expected to give a
		// default as well, with no providers.
		File.WriteAllBytes(path, [0xFF, 0x13, 0x37, 0x42, 0x99]);
		Assert.Equal(new InstanceConfiguration().OllamaServerUrl, BondUtils.LoadOrCreate<InstanceConfiguration>(path).OllamaServerUrl);
		Assert.Empty(BondUtils.LoadOrCreate<InstanceConfiguration>(TempFile()).ExternalModelProviders);
	}

	[Fact]
	public void ChatRoomConfiguration_AgentSpeedGoesOnFromItsMiddlePastOneHalf()
	{
		// At a speed of 0.5, reading is 40 and writing is 20. At 0.51, reading must stay between
		// 40 and 42, so the value neither jumps nor drops just past the midpoint.
		var configuration = new ChatRoomConfiguration { AgentSpeed = 0.5f };
		Assert.Equal((40f, 20f), (configuration.AgentReadingSpeed, configuration.AgentWritingSpeed));
		configuration.AgentSpeed = 0.51f;
		Assert.InRange(configuration.AgentReadingSpeed, 40f, 42f);
	}

	[Fact]
	public async Task CommandLineHelper_ReadsBothOutputsWhole_AndGivesTheExitCodeOfAProgramThatClosesItsOutputEarly()
	{
		// More error output than a pipe holds, written before the standard output ends.
		var result = await Task.Run(() => CommandLineHelper.Execute("sh -c \"head -c 100000 /dev/zero >&2; echo done\"")).WaitAsync(TimeSpan.FromSeconds(30));
		// 100000 bytes of error output are written before the one line of standard output, and
		// both are expected back whole. The 30-second WaitAsync turns a stalled read into a
		// TimeoutException instead of a hung test.
		Assert.Equal(("done", 100000), (result.StandardOutput.Trim(), result.StandardError.Length));
		// Standard output closed long before the program ends: it runs on to its own exit code.
		Assert.Equal(3, (await CommandLineHelper.ExecuteAsync("sh -c \"exec >&-; sleep 0.5; exit 3\"")).ExitCode);
	}

	[Fact]
	public void Realm_ObjectsWrittenAreReadBackAfterReopening_WithListsAndBacklinks()
	{
		var path = TempFile();
		// Realm.GetInstance on a new path creates the database. The agent is added only through
		// the room's Agents list, yet it must still become managed.
		var realm = Realm.GetInstance(path);
		var agent = new Agent { Name = "Ada" };
		agent.AllowedTools.Add("Clock");
		var room = new ChatRoom { Name = "Room" };
		room.Agents.Add(agent);
		room.Configuration.AllowedTools.Add("Calculator");
		realm.Write(() =>
		{
			realm.Add(room);
			realm.Add(new Message { ChatRoom = room, Text = "hello", AuthorName = "Ada", AuthorRole = Role.Agent });
		});
		Assert.True(agent.IsManaged);
		// Disposing and reopening makes every read below come from the file, which is why the
		// loaded room is a different object from the one written.
		realm.Dispose();

		realm = Realm.GetInstance(path);
		var loadedRoom = Assert.Single(realm.All<ChatRoom>());
		Assert.NotSame(room, loadedRoom);
		var loadedAgent = Assert.Single(loadedRoom.Agents);
		Assert.Equal(["Clock"], loadedAgent.AllowedTools);
		Assert.Equal(["Calculator"], loadedRoom.Configuration.AllowedTools);
		// The agent's ChatRooms backlink, the message's ChatRoom and Find by the original Id must
		// all return the same loaded room instance.
		Assert.Same(loadedRoom, Assert.Single(loadedAgent.ChatRooms));
		var message = Assert.Single(loadedRoom.Messages);
		Assert.Equal((Role.Agent, "hello"), (message.AuthorRole, message.Text));
		Assert.Same(loadedRoom, message.ChatRoom);
		Assert.Same(loadedRoom, realm.Find<ChatRoom>(room.Id));
		realm.Dispose();
	}

	[Fact]
	public void ChatRoom_NotifiesIconOrDefaultAndNewMessagesAfterTheWrite_AndARemovedAgentLeavesTheRoom()
	{
		var realm = Realm.GetInstance(TempFile());
		var room = new ChatRoom { Name = "New chat" };
		var agent = new Agent { Name = "Bob" };
		realm.Write(() => { realm.Add(room); realm.Add(agent); });
		var changed = new List<string>();
		// The handlers are attached after the first write, so everything they record comes from
		// the second write.
		room.PropertyChanged += (_, e) => changed.Add(e.PropertyName!);
		var added = new List<object>();
		room.Messages.AsRealmCollection().CollectionChanged += (_, e) => added.AddRange(e.NewItems?.Cast<object>() ?? []);

		realm.Write(() =>
		{
			room.Icon = "🎲";
			room.Agents.Add(agent);
			realm.Add(new Message { ChatRoom = room, Text = "hi" });
		});
		Assert.Contains(nameof(ChatRoom.Icon), changed);
		// Setting Icon is expected to raise a change for IconOrDefault as well as for Icon itself.
		Assert.Contains(nameof(ChatRoom.IconOrDefault), changed);
		Assert.Single(added);

		// Removing the agent from the Realm invalidates the object and takes it out of the room's
		// list without the room being written to.
		realm.Write(() => realm.Remove(agent));
		Assert.False(agent.IsValid);
		Assert.Empty(room.Agents);
	}

	[Fact]
	public void DataObjects_InNoDatabaseTellOfAChangeAtOnce_AndAnAgentsDecoratedNameFollowsItsNameInOne()
	{
		var changed = new List<string>();
		// An object outside any Realm raises PropertyChanged at once, and only for the property
		// that was set.
		var user = new Core.Data.User();
		user.PropertyChanged += (_, e) => changed.Add(e.PropertyName!);
		user.AvatarId = ObjectId.GenerateNewId();
		Assert.Equal([nameof(Core.Data.User.AvatarId)], changed);

		var realm = Realm.GetInstance(TempFile());
		var agent = new Agent { Name = "Bob" };
		agent.PropertyChanged += (_, e) => changed.Add(e.PropertyName!);
		changed.Clear();
		agent.LanguageModelString = "gpt-4o";
		Assert.Contains(nameof(Agent.LanguageModelString), changed);

		realm.Write(() => realm.Add(agent));
		changed.Clear();
		// Once the agent is managed, changing Role inside a write is expected to raise
		// DecoratedName too.
		realm.Write(() => agent.Role = "Tutor");
		Assert.Contains(nameof(Agent.DecoratedName), changed);
		realm.Dispose();
	}

	[Fact]
	public void JsonHelper_RoundTripsAValue_AndGivesDefaultForBrokenJson()
	{
		var json = JsonHelper.Serialize(new PrepareAnswerResponse { NextSpeaker = "Alice", FullTextSearchQuery = ["age"] });
		var back = JsonHelper.Deserialize<PrepareAnswerResponse>(json);
		Assert.Equal("Alice", back!.NextSpeaker);
		Assert.Equal(["age"], back.FullTextSearchQuery);
		// Truncated JSON gives null rather than an exception, and Format followed by Compact is
		// expected to yield the minimal form with no spaces.
		Assert.Null(JsonHelper.Deserialize<PrepareAnswerResponse>("{ \"NextSpeaker\": "));
		Assert.Equal("{\"a\":1}", JsonHelper.Compact(JsonHelper.Format("{ \"a\" : 1 }")));
	}
}
