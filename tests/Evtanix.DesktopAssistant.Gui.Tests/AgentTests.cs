// One short test per agent job of AgentListViewModel (clone, export and import, add to a room and
// remove from it), run through the view models and the realm as the program joins them.
using System.Reactive.Linq;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core.Data;

namespace Evtanix.DesktopAssistant.Gui.Tests;

[Collection("App")]
public class AgentTests(AppFixture app)
{
    [Fact]
    public async Task CloneAgentCommand_stores_copies_with_new_ids_and_free_names()
    {
        var (chat, agents) = await AgentList();
        var name = "Clone " + Guid.NewGuid().ToString("N")[..6];
        var source = await Store(chat, name);
        await app.OnUi(async () => { await agents.CloneAgentCommand.Execute(source); await agents.CloneAgentCommand.Execute(source); });
        var clones = await app.OnUi(() => chat.Data.Agents.Where(a => a.Name.StartsWith(name + " #")).OrderBy(a => a.Name).ToList());
        // FindAvailableName: the name itself when free, else the first free "name #n", n from 1.
        Assert.Equal([name + " #1", name + " #2"], clones.Select(a => a.Name));
        Assert.Equal(3, clones.Select(a => a.Id).Append(source.Id).Distinct().Count());
        await app.OnUi(() => Assert.All(clones, c => AssertSameSettings(source, c)));
    }

    [Fact]
    public async Task ExportAgentCommand_then_ImportAgentCommand_give_an_equal_agent_with_a_new_id()
    {
        var (chat, agents) = await AgentList();
        var name = "Export " + Guid.NewGuid().ToString("N")[..6];
        var source = await Store(chat, name);
        var path = Path.Combine(Path.GetTempPath(), name.Replace(' ', '-') + ".bsa");
        try
        {
            await app.OnUi(async () => await agents.ExportAgentCommand.Execute(new AgentListViewModel.ExportParams { Agent = source, Path = path }));
            Assert.Contains(source.Persona, File.ReadAllText(path));
            await app.OnUi(async () => await agents.ImportAgentCommand.Execute(path));
            // The source still holds its name, so the import is renamed as a clone is.
            var imported = await app.Until(() => chat.Data.Agents.FirstOrDefault(a => a.Name == name + " #1"), what: "the imported agent");
            Assert.NotEqual(source.Id, imported.Id);
            await app.OnUi(() => { AssertSameSettings(source, imported); Assert.Equal(name, source.Name); });
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public async Task AddCommand_and_RemoveCommand_put_an_agent_in_the_room_and_tell_the_room()
    {
        var (chat, agents) = await AgentList();
        var name = "Member " + Guid.NewGuid().ToString("N")[..6];
        var agent = await Store(chat, name);
        var room = await app.OnUi(() => agents.ChatRoomWrapper.ChatRoom);
        var row = await Row(agents, agent);
        await app.Until(() => agents.NonParticipants.Contains(row), what: "the agent among the non-participants");

        await app.OnUi(async () => await agents.AddCommand.Execute(agent));
        Assert.True(await app.OnUi(() => room.Agents.Contains(agent) && row.IsParticipant));
        await app.Until(() => agents.Participants.Contains(row) && !agents.NonParticipants.Contains(row), what: "the agent among the participants");
        await Said(room, name + " joined the conversation");

        await app.OnUi(async () => await agents.RemoveCommand.Execute(agent));
        Assert.False(await app.OnUi(() => room.Agents.Contains(agent) || row.IsParticipant));
        await app.Until(() => agents.NonParticipants.Contains(row) && !agents.Participants.Contains(row), what: "the agent among the non-participants again");
        await Said(room, name + " left the conversation");
    }

    [Fact]
    public async Task AgentViewModel_IsParticipant_adds_the_agent_to_the_room_and_removes_it()
    {
        var (chat, agents) = await AgentList();
        var name = "Toggle " + Guid.NewGuid().ToString("N")[..6];
        var agent = await Store(chat, name);
        var room = await app.OnUi(() => agents.ChatRoomWrapper.ChatRoom);
        var row = await Row(agents, agent);
        await app.OnUi(() => row.IsParticipant = true);
        Assert.True(await app.OnUi(() => room.Agents.Contains(agent)));
        await Said(room, name + " joined the conversation");
        await app.OnUi(() => row.IsParticipant = false);
        Assert.False(await app.OnUi(() => room.Agents.Contains(agent)));
        await Said(room, name + " left the conversation");
    }

    [Fact]
    public async Task AgentListViewModel_lists_a_new_agent_after_a_garbage_collection()
    {
        var (chat, agents) = await AgentList();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        var agent = await Store(chat, "After GC " + Guid.NewGuid().ToString("N")[..6]);
        await app.Until(() => agents.Agents.Any(a => a.Agent.Id == agent.Id), what: "the new agent in the list");
    }

    /// <summary>
    /// The agent list of the chat room the program shows (a room is selected at start), selected again
    /// (the chat pages of the signed-in tests, showing their own rooms, let go of this room's wrapper).
    /// </summary>
    private async Task<(ChatViewModel Chat, AgentListViewModel Agents)> AgentList()
    {
        var (chat, _) = await app.Chat;
        await app.OnUi(() => chat.SelectedChatRoom = null);
        await app.Until(() => chat.SelectedChatRoom, what: "the room selected again");
        var agents = chat.ChatRoomViewModel.AgentListViewModel;
        await app.Until(() => agents.ChatRoomWrapper?.ChatRoom, what: "a chat room in the agent list");
        return (chat, agents);
    }

    /// <summary>
    /// The agent's row in the list, after binding the list to its room again (as selecting the room
    /// again does), which reads the agents afresh instead of waiting for the live query's
    /// notification (lost after a GC: see the skipped test).
    /// </summary>
    private async Task<AgentViewModel> Row(AgentListViewModel agents, Agent agent)
    {
        await app.OnUi(() => { var room = agents.ChatRoomWrapper; agents.ChatRoomWrapper = null; agents.ChatRoomWrapper = room; });
        // A row the first rebinding made may be dropped by the second: the row returned is one the split lists hold.
        return await app.Until(() => agents.Agents.FirstOrDefault(a => a.Agent.Id == agent.Id) is { } row && (agents.Participants.Contains(row) || agents.NonParticipants.Contains(row)) ? row : null, what: "the agent in the list");
    }

    /// <summary>A stored agent with settings and sets away from their defaults.</summary>
    private Task<Agent> Store(ChatViewModel chat, string name) => app.OnUi(() => chat.Data.Write(realm =>
    {
        var agent = new Agent
        {
            Name = name, Role = "Tester", Persona = "You test " + name + ".", CreatorName = "Me", Temperature = 0.2f, TopP = 0.5f,
            MaxContextWindow = 0.5f, HasChatMemory = true, KnowsUser = true, CanSee = false,
        };
        agent.AllowedTools.Add("Calculator");
        agent.ContextSubscriptions.Add("Time");
        agent.AllowedDocumentPaths.Add("/tmp/docs");
        return realm.Add(agent);
    }));

    private static void AssertSameSettings(Agent expected, Agent actual)
    {
        Assert.Equal((expected.Role, expected.Persona, expected.CreatorName, expected.LanguageModelString, expected.AvatarId),
                     (actual.Role, actual.Persona, actual.CreatorName, actual.LanguageModelString, actual.AvatarId));
        Assert.Equal((expected.MaxContextWindow, expected.MaxResponseSize, expected.Temperature, expected.TopP, expected.PresencePenalty, expected.FrequencyPenalty),
                     (actual.MaxContextWindow, actual.MaxResponseSize, actual.Temperature, actual.TopP, actual.PresencePenalty, actual.FrequencyPenalty));
        Assert.Equal((expected.HasSenseOfTime, expected.HasSenseOfSelf, expected.HasChatMemory, expected.KnowsUser, expected.CanSee, expected.CanHear),
                     (actual.HasSenseOfTime, actual.HasSenseOfSelf, actual.HasChatMemory, actual.KnowsUser, actual.CanSee, actual.CanHear));
        Assert.Equal(expected.AllowedTools.Order(), actual.AllowedTools.Order());
        Assert.Equal(expected.ContextSubscriptions.Order(), actual.ContextSubscriptions.Order());
        Assert.Equal(expected.AllowedDocumentPaths.Order(), actual.AllowedDocumentPaths.Order());
    }

    /// <summary>Waits for the room's "Chat Room" system message text.</summary>
    private Task<Message> Said(ChatRoom room, string text) => app.Until(
        () => room.Messages.ToList().FirstOrDefault(m => m.Text == text && m.AuthorName == "Chat Room" && m.AuthorRole == Role.System), what: $"the message '{text}'");
}
