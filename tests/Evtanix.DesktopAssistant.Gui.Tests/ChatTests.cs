// The chat jobs of a user subscribed to plan 2 by the test's own call to the stand-in (the agents'
// default model needs its feature level), through
// ChatViewModel, ChatRoomViewModel and ChatRoomWrapper as the program joins them, the kernel, the
// prompts and the model stand-in.
using System.Reactive.Linq;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Data;

namespace Evtanix.DesktopAssistant.Gui.Tests;

[Collection("App")]
public class ChatTests(AppFixture app)
{
    [Fact]
    public async Task A_message_sent_to_a_room_with_two_agents_is_answered_by_an_agent_and_stored()
    {
        Assert.Null(app.StandInError);
        await using var signedIn = await app.SignInAsync($"chat-{Guid.NewGuid():N}@example.com", Constants.PLAN_2_STRIPE_PROD_ID);
        var chat = await app.Until(() => app.ShellFrame.Content is ChatView { DataContext: ChatViewModel vm } ? vm : null, what: "the chat page");
        var room = await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper?.ChatRoom, what: "the room made for a new user");
        var names = new[] { "Alice", "Bob" };
        await app.OnUi(() => chat.Data.Write(realm =>
        {
            foreach (var name in names) room.Agents.Add(realm.Add(new Agent { Name = name, Role = "Helper", Persona = "You help." }));
        }));

        await app.OnUi(async () =>
        {
            chat.ChatRoomViewModel.ChatRoomWrapper.Input = "Hello Alice, how are you?";
            await chat.ChatRoomViewModel.SendCommand.Execute(false);
        });
        var human = await app.Until(() => room.Messages.ToList().FirstOrDefault(m => m.AuthorRole == Role.Human), what: "the human message");
        Assert.Equal("Hello Alice, how are you?", human.Text);
        var answer = await app.Until(() => room.Messages.ToList().FirstOrDefault(m => m.AuthorRole == Role.Agent), TimeSpan.FromSeconds(60), "an agent's answer");
        Assert.Contains(answer.AuthorName, names);
        Assert.Contains("how are you", answer.Text);
    }
}
