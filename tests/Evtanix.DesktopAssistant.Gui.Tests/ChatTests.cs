// The chat jobs of a user subscribed to plan 2 by the test's own call to the stand-in (the agents'
// default model needs its feature level), through
// ChatViewModel, ChatRoomViewModel and ChatRoomWrapper as the program joins them, the kernel, the
// prompts and the model stand-in.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.System;
using Microsoft.UI.Xaml.Media.Imaging;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Gui.Wrappers;
using Evtanix.DesktopAssistant.Bond;
using Microsoft.Extensions.DependencyInjection;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.Data;

namespace Evtanix.DesktopAssistant.Gui.Tests;

/// <summary>
/// Every test of this class shares the one AppFixture, and so one running program and data folder.
/// xUnit runs the tests of one collection one after another, never side by side, so one test's
/// sign-in, rooms and dialogs cannot cross another's.
/// </summary>
[Collection("App")]
public class ChatTests(AppFixture app)
{
    [Fact]
    public async Task A_message_typed_in_the_window_and_sent_with_Enter_is_answered_by_an_agent_and_shown()
    {
        // Each test signs in as a fresh user subscribed to plan 2 and gets a new room of its own,
        // so rooms and messages left by earlier tests in the shared data folder are not matched.
        var (signedIn, chat, wrapper) = await app.SubscribedChatAsync();
        // Disposing at the end of the test signs out, waits for the login page and gives the realm
        // back its earlier user, so the next test starts signed out.
        await using var _ = signedIn;
        var room = wrapper.ChatRoom;
        var names = new[] { "Alice", "Bob" };
        // Both agents are added and put in the room in one write on the UI thread, the thread the
        // realm is used on everywhere else in these tests.
        await app.OnUi(() => chat.Data.Write(realm =>
        {
            foreach (var name in names) room.Agents.Add(realm.Add(new Agent { Name = name, Role = "Helper", Persona = "You help." }));
        }));
        // One "joined the conversation" message is expected for each of the two agents added, so
        // the count of 2 means both are in before anything is typed.
        await app.Until(() => room.Messages.ToList().Count(m => m.Text.EndsWith(" joined the conversation")) == 2, what: "the agents joining");

        // The input is looked up by its name among the chat page's text boxes, and polled until
        // the page has drawn it.
        var input = await app.Until(() => AppFixture.Descendants(app.ShellFrame.Content as ChatView).OfType<TextBox>().FirstOrDefault(t => t.Name == "Input"), what: "the input");
        // The box is focused first because the injected keys go to whatever holds focus; otherwise
        // the text would land elsewhere or nowhere.
        await app.OnUi(() => { input.Focus(FocusState.Programmatic); AppFixture.Type("Hello Alice, how are you?"); });
        // Enter is pressed only after the wrapper reports the user typing, that is, after the
        // injected text has reached the view model. Otherwise the send could see an empty input.
        await app.Until(() => wrapper.IsHumanTyping, what: "the user typing");
        // With empty text, Type injects only Enter, down and then up.
        await app.OnUi(() => AppFixture.Type("", VirtualKey.Enter));
        var human = await app.Until(() => room.Messages.ToList().FirstOrDefault(m => m.AuthorRole == Role.Human), what: "the human message");
        // The sent message must hold the typed text unchanged.
        Assert.Equal("Hello Alice, how are you?", human.Text);
        // Once sent, the test expects both the view model's input and the text box to be cleared.
        Assert.Equal(("", ""), await app.OnUi(() => (wrapper.Input, input.Text)));
        var answer = await app.Until(() => room.Messages.ToList().FirstOrDefault(m => m.AuthorRole == Role.Agent), TimeSpan.FromSeconds(60), "an agent's answer");
        // The answer must come from one of the two agents added above.
        Assert.Contains(answer.AuthorName, names);
        Assert.Contains("how are you", answer.Text);
        // The answer is matched by equality with the message a row shows, so this checks that it
        // is drawn, not only stored.
        await Drawn("Messages", answer.Equals);
    }

    [Fact]
    public async Task The_agent_pane_draws_the_agents_and_its_check_box_double_click_and_row_menu_act_on_them()
    {
        // Here the room wrapper is named room, and its ChatRoom is the stored room.
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // Six hex digits of a new GUID keep the name unique among the agents that earlier tests
        // left in the shared data.
        var name = "Pane " + Guid.NewGuid().ToString("N")[..6];
        var agent = await app.OnUi(() => chat.Data.Write(realm => realm.Add(new Agent { Name = name, Role = "Helper", Persona = "You help." })));
        // A new agent not yet in the room is expected among the non-participants.
        await Drawn("NonParticipants", x => (x as AgentViewModel)?.Agent == agent);
        // The row's check box is looked up and clicked in one step: the list may draw its rows anew meanwhile.
        await app.Until(() =>
        {
            // The click repeats on each poll until the agent is in the room. The lambda returns a
            // bool, and Until's default condition treats false as not yet held.
            if (Rows("NonParticipants").Where(r => (r.Content as AgentViewModel)?.Agent == agent).SelectMany(AppFixture.Descendants).OfType<CheckBox>().FirstOrDefault() is { } box)
                AppFixture.Click(box);
            return room.ChatRoom.Agents.Contains(agent);
        }, what: "the agent in the room");
        // After joining, the agent's row is expected in the participants list instead.
        var row = await Drawn("Participants", x => (x as AgentViewModel)?.Agent == agent);

        // With times 2, Click injects a move to the row's middle and then two down/up pairs, which
        // makes a double-click.
        await app.OnUi(() => AppFixture.Click(row, times: 2));
        // The editor is cancelled through its view model, and the call waits until the dialog has
        // closed.
        var (_, editor) = await app.Answer<AgentEditorViewModel>(vm => vm.CancelAsync());
        Assert.Equal(name, editor.Agent.Name);
        // The pause gives a second editor time to open if the double-click had opened two; then no
        // dialog may be open.
        await Task.Delay(500);
        Assert.Null(await app.OnUi(app.OpenDialog)); // one editor for one double-click

        // A right-click on the row opens its menu. ClickMenuItem clicks again only while no menu
        // shows.
        await app.ClickMenuItem(() => AppFixture.Click(row, right: true), "Clone");
        // The clone is expected to carry the original's name with " #1" appended.
        var clone = await app.Until(() => chat.Data.Agents.FirstOrDefault(a => a.Name == name + " #1"), what: "the clone");
        row = await Drawn("NonParticipants", x => (x as AgentViewModel)?.Agent == clone);
        await app.ClickMenuItem(() => AppFixture.Click(row, right: true), "Delete");
        // Delete asks for confirmation in a message dialog, answered by its button labelled
        // Delete.
        await app.Click("Delete");
        // The clone must be gone from both the stored agents and the drawn rows.
        await app.Until(() => !chat.Data.Agents.Any(a => a.Name == name + " #1") && !Rows("NonParticipants").Any(r => (r.Content as AgentViewModel)?.Agent == clone), what: "the clone deleted");
    }

    [Fact]
    public async Task The_agent_editor_follows_the_chosen_model_and_the_edited_agents_row_shows_its_new_role_at_once()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var name = "Editor " + Guid.NewGuid().ToString("N")[..6];
        // The lambda returns the added agent, so the write hands back the stored object that is
        // already in the room.
        var agent = await app.OnUi(() => chat.Data.Write(realm => { var added = realm.Add(new Agent { Name = name, Role = "Helper", Persona = "You help." }); room.ChatRoom.Agents.Add(added); return added; }));
        var row = await Drawn("Participants", x => (x as AgentViewModel)?.Agent == agent);
        // The list may lay a new row out once more just after drawing it.
        await app.ClickUntil(() => AppFixture.Click(row, times: 2), () => app.OpenDialog() is not null, "the agent editor");
        // The open dialog must be an AgentEditorDialog, and its view model is read from its
        // DataContext.
        var dialog = Assert.IsType<AgentEditorDialog>(await app.OnUi(app.OpenDialog));
        var editor = await app.OnUi(() => (AgentEditorViewModel)dialog.DataContext);
        // The model's caption is found by its "Max: " prefix and kept, so its text can be polled
        // after the model changes.
        var caption = await app.Until(() => AppFixture.Descendants(dialog).OfType<TextBlock>().FirstOrDefault(t => t.Text.StartsWith("Max: ")), what: "the model's caption");

        // Another model chosen in the list: its caption and the working memory it allows follow at once.
        var factory = app.Services.GetRequiredService<LanguageModelFactory>();
        // The maximum token count of the agent's current model.
        var shown = await app.OnUi(() => factory.Create(editor.Agent.LanguageModelString).MaxTokens);
        // The first listed model whose maximum differs from the current one is chosen, so the
        // caption change can be seen. Models that TryCreate cannot build are skipped.
        var other = await app.OnUi(() => editor.LanguageModels.First(m => factory.TryCreate(m)?.MaxTokens is { } max && max != shown));
        var tokens = factory.Create(other).MaxTokens;
        // The combo box is found by its header and opened as a user would open it.
        await app.OnUi(() => AppFixture.Descendants(dialog).OfType<ComboBox>().Single(c => Equals(c.Header, "Language model")).IsDropDownOpen = true);
        // The open list's items sit in a popup, not under the dialog, so they are searched among
        // the window's open popups.
        var item = await app.Until(() => VisualTreeHelper.GetOpenPopupsForXamlRoot(app.Shell.XamlRoot).SelectMany(p => AppFixture.Descendants(p.Child)).OfType<ComboBoxItem>().FirstOrDefault(i => Equals(i.Content, other)), what: "the model listed");
        await app.OnUi(() => AppFixture.Click(item));
        // An explicit condition is given because the caption text is never null. The default
        // condition would accept the old caption.
        await app.Until(() => caption.Text, t => t.StartsWith($"Max: {tokens} tokens"), "the chosen model's caption");
        // The expected fraction is min(8192, tokens) / tokens, to 3 decimals. For example, 32768
        // tokens gives 8192/32768 = 0.25, and 4096 tokens gives 1.
        Assert.Equal((float)Math.Min(8192, tokens) / tokens, await app.OnUi(() => editor.Agent.MaxContextWindow), 3);

        // The Role box is found by its header.
        var role = await app.OnUi(() => AppFixture.Descendants(dialog).OfType<TextBox>().Single(t => Equals(t.Header, "Role")));
        // SelectAll makes the typed "Tutor" replace "Helper" instead of being added to it.
        await app.OnUi(() => { role.Focus(FocusState.Programmatic); role.SelectAll(); AppFixture.Type("Tutor"); });
        // OK is clicked with the mouse, unlike the cancel above, which went through the view
        // model.
        await app.OnUi(() => AppFixture.Click(AppFixture.Descendants(dialog).OfType<Button>().Single(b => Equals(b.Content, "OK"))));
        await app.Until(() => app.OpenDialog() is null, what: "the editor to close");
        // The row's text "name (Tutor)" must show the new role without the row being drawn anew by
        // hand.
        await app.Until(() => Rows("Participants").Any(r => (r.Content as AgentViewModel)?.Agent == agent && AppFixture.Descendants(r).OfType<TextBlock>().Any(t => t.Text == name + " (Tutor)")), what: "the row's new role");
    }

    [Fact]
    public async Task Rooms_are_created_renamed_found_favoured_and_archived()
    {
        // Here first is the room made by SubscribedChatAsync, and a second room is made next
        // through the command.
        var (signedIn, chat, first) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        await app.OnUi(async () => await chat.CreateChatRoomCommand.Execute());
        // The new room is recognised as the shown wrapper that differs from first's.
        var room = await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper is { } w && w != first ? w : null, what: "the new room shown");
        // A plain click on another room's row shows that room, and it stays shown.
        foreach (var shown in new[] { first.ChatRoom, room.ChatRoom })
        {
            // Each room is clicked in turn, first the older one, so every click changes the room
            // shown.
            var row = await Drawn("ChatRooms", shown.Equals);
            await app.OnUi(() => AppFixture.Click(row));
            await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper?.ChatRoom == shown, what: "the clicked room shown");
            // After half a second the clicked room must still be shown, with exactly one selected
            // row, not two and not none.
            await Task.Delay(500);
            Assert.Equal((shown, 1), await app.OnUi(() => (chat.ChatRoomViewModel.ChatRoomWrapper.ChatRoom, Rows("ChatRooms").Count(r => r.IsSelected))));
        }
        var name = "Trip " + Guid.NewGuid().ToString("N")[..6];
        // Setting the wrapper's Name value must write through to the stored room's name, as the
        // next assertion checks.
        await app.OnUi(() => room.Name.Value = name);
        Assert.Equal(name, await app.OnUi(() => room.ChatRoom.Name));

        // Typed in the search box, the room's name is offered as a suggestion showing it, and choosing that shows the room.
        var search = await app.OnUi(() => AppFixture.Descendants(AppFixture.Descendants(app.ShellFrame.Content as ChatView).OfType<AutoSuggestBox>().Single()).OfType<TextBox>().First());
        // The first room is selected before searching, so choosing the suggestion changes the room
        // shown in a way that can be seen.
        await app.OnUi(() => { chat.SelectedChatRoom = first.ChatRoom; search.Focus(FocusState.Programmatic); AppFixture.Type(name); });
        // Suggestions sit in a popup. The one whose text is the unique room name is the one
        // picked.
        var suggestion = await app.Until(() => VisualTreeHelper.GetOpenPopupsForXamlRoot(app.Shell.XamlRoot).SelectMany(p => AppFixture.Descendants(p.Child)).OfType<ListViewItem>()
            .FirstOrDefault(i => AppFixture.Descendants(i).OfType<TextBlock>().Any(t => t.Text == name)), what: "the room's name among the suggestions");
        await app.OnUi(() => AppFixture.Click(suggestion));
        await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper?.ChatRoom == room.ChatRoom, what: "the chosen room shown");

        // The favourite commands take a list of rooms. Here each list holds only the new room.
        await app.OnUi(async () => await chat.FavoriteChatRoomsCommand.Execute([room.ChatRoom]));
        Assert.True(await app.OnUi(() => room.ChatRoom.IsFavorite));
        await app.OnUi(async () => await chat.UnfavoriteChatRoomsCommand.Execute([room.ChatRoom]));
        Assert.False(await app.OnUi(() => room.ChatRoom.IsFavorite));

        await app.OnUi(async () => await chat.ArchiveSelectedChatRoomCommand.Execute());
        // Archived means IsArchived set, no longer active, and dropped from the listed rooms.
        Assert.True(await app.OnUi(() => room.ChatRoom.IsArchived && !room.ChatRoom.IsActive && !chat.Data.ChatRooms.Contains(room.ChatRoom)));
        // The archived room may not stay the selected one.
        Assert.NotEqual(room.ChatRoom, await app.OnUi(() => chat.SelectedChatRoom));
        await app.Until(() => !Rows("ChatRooms").Any(r => Equals(r.Content, room.ChatRoom)), what: "the archived room's row gone");

        // Every room left archived while one is shown: a new room takes their place and no archived room is selected again.
        var left = await app.OnUi(() => chat.Data.ChatRooms.ToList().Select(r => (Room: r, r.IsActive)).ToList());
        // Each room left is selected and archived in turn. That includes the shown one, so at the
        // end none remains.
        foreach (var (each, _) in left)
            await app.OnUi(async () => { chat.SelectedChatRoom = each; await chat.ArchiveSelectedChatRoomCommand.Execute(); });
        // With all archived, exactly one room is expected, a fresh one named "New chat".
        Assert.Equal("New chat", await app.OnUi(() => Assert.Single(chat.Data.ChatRooms).Name));
        // After a second, the selection still may not have gone back to an archived room.
        await Task.Delay(1000);
        Assert.False(await app.OnUi(() => chat.SelectedChatRoom?.IsArchived ?? false));
        // The rooms of the data folder, other tests' too, back as they were, the last one shown again.
        await app.OnUi(() => chat.Data.Write(realm => left.ForEach(r => { r.Room.IsArchived = false; r.Room.IsActive = r.IsActive; })));
        // The room listed last before archiving is shown again, so later tests find a room on
        // screen.
        await app.OnUi(() => chat.SelectedChatRoom = left[^1].Room);
        await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper?.ChatRoom == left[^1].Room, what: "the last room shown again");
    }

    [Fact]
    public async Task A_paused_room_sends_nothing_and_messages_are_pinned_kept_deleted_and_copied()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var vm = chat.ChatRoomViewModel;
        // Pausing goes through the room view's command, as the window's button would.
        await app.OnUi(() => vm.PauseCommand.Execute().ToTask());
        await app.OnUi(() => vm.ChatRoomWrapper.Input = "not sent");
        // While paused, the send command cannot execute, even though the input holds text.
        Assert.False(await vm.SendCommand.CanExecute.FirstAsync());
        // SendInputAsync is called directly, past the command, and still may not store a message.
        await app.OnUi(() => room.SendInputAsync(false));
        Assert.Empty(await app.OnUi(() => room.ChatRoom.Messages.ToList()));
        // Resumed, the sends below store their messages.
        await app.OnUi(() => vm.ResumeCommand.Execute().ToTask());

        // At most two unpinned messages stay: the oldest goes as a third comes, the pinned one stays.
        await app.OnUi(() => chat.Data.Write(realm => room.ChatRoom.Configuration.MaxMessages = 2));
        // Each text is sent in turn through the wrapper's input, with MaxMessages 2 already set.
        foreach (var text in new[] { "one", "two", "three", "four" })
        {
            await app.OnUi(() => { room.Input = text; return room.SendInputAsync(false); });
            // "one" is pinned right after it is sent, while it is the room's only message.
            if (text == "one") await MessageMenu(room.ChatRoom.Messages.Single(), "Pin / unpin");
            // "two", the oldest unpinned one, is also past the days kept: it goes once.
            if (text == "three") await app.OnUi(() => chat.Data.Write(realm =>
            {
                // With MaxDays 1, a message dated two days back is past the days kept.
                room.ChatRoom.Configuration.MaxDays = 1;
                room.ChatRoom.Messages.ToList().Single(m => m.Text == "two").Creation = DateTimeOffset.UtcNow.AddDays(-2);
            }));
        }
        // Trace: "one" is pinned; when "three" comes, "two" is both the oldest unpinned message
        // and too old; when "four" comes, the unpinned messages "three" and "four" fit the limit
        // of 2. So "one", "three", "four" remain.
        Assert.Equal(["one", "three", "four"], await Texts(room));
        // The chat text without timestamps or events must still hold the kept messages.
        Assert.Contains("three", await app.OnUi(() => room.GetChatAsString(WithTimestamps: false, WithEvents: false)));

        // Deleting "three" and all subsequent messages leaves only "one".
        await MessageMenu(room.ChatRoom.Messages.ToList().Single(m => m.Text == "three"), "Delete this and all subsequent messages");
        await app.Until(() => room.ChatRoom.Messages.ToList().Select(m => m.Text).SequenceEqual(["one"]), what: "the messages from three on deleted");
        // The plain Delete item removes just that one message, leaving the room empty.
        await MessageMenu(room.ChatRoom.Messages.Single(), "Delete");
        await app.Until(() => room.ChatRoom.Messages.Count() == 0, what: "the message deleted");
    }

    /// <summary>Right-clicks the author of message in its drawn row and clicks the item labelled item of the row's menu.</summary>
    private async Task MessageMenu(Message message, string item)
    {
        // The message's row is found by equality with its content, and its author's text block is
        // right-clicked.
        var row = await Drawn("Messages", message.Equals);
        await app.ClickMenuItem(() => AppFixture.Click(AppFixture.Descendants(row).OfType<TextBlock>().First(t => t.Text == message.AuthorName), right: true), item);
    }

    [Fact]
    public async Task A_message_to_a_room_without_agents_opens_the_agent_pane_and_the_model_gives_summary_and_title()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // Sent to a room without agents: the agent pane opens with its tip, and the message still goes.
        await app.OnUi(() => { chat.ChatRoomViewModel.IsRightPaneVisible = false; room.Input = "We plan a trip to Lisbon in May."; return chat.ChatRoomViewModel.SendCommand.Execute(false).ToTask(); });
        // Both the pane and its tip about the empty room must be open.
        Assert.True(await app.OnUi(() => chat.ChatRoomViewModel.IsRightPaneVisible && chat.ChatRoomViewModel.IsEmptyChatRoomTeachingTipOpen));
        // Updating the title sets the room's name and summary, as read next.
        await app.OnUi(() => chat.ChatRoomViewModel.UpdateTitleCommand.Execute().ToTask());
        var (name, summary) = await app.OnUi(() => (room.ChatRoom.Name, room.ChatRoom.Summary));
        // The summary must mention the place named in the only message.
        Assert.Contains("Lisbon", summary);
        Assert.NotEqual("New chat", name);
        Assert.False(string.IsNullOrWhiteSpace(name));

        // "Refresh" in the window rebuilds the summary from three messages or more, while the ring beside it turns.
        await app.OnUi(() => chat.Data.Write(realm =>
        {
            // Two more human messages, written straight to the realm, bring the room to three
            // messages, the count the refresh needs.
            foreach (var text in new[] { "Then we take the train to Porto.", "And we stay three nights there." })
                realm.Add(new Message { ChatRoom = room.ChatRoom, Text = text, AuthorName = "Ada", AuthorRole = Role.Human });
        }));
        var refresh = await app.OnUi(() => AppFixture.Descendants(app.ShellFrame.Content as ChatView).OfType<Button>().Single(b => Equals(b.Content, "Refresh")));
        // Every change of the ring's IsActive is recorded, so the test can check that it turned on
        // and then off.
        var turned = new List<bool>();
        await app.OnUi(() => ((Panel)refresh.Parent).Children.OfType<ProgressRing>().Single()
            .RegisterPropertyChangedCallback(ProgressRing.IsActiveProperty, (ring, _) => turned.Add(((ProgressRing)ring).IsActive)));
        // Refresh is clicked again while the ring has not changed yet, because a click can miss
        // while the layout moves.
        await app.ClickUntil(() => AppFixture.Click(refresh), () => turned.Count > 0, "the ring to turn");
        // The summary must differ from the one the title update made.
        await app.Until(() => room.ChatRoom.Summary, s => s != summary, "the refreshed summary");
        // The ring must have gone active exactly once and then stopped, and nothing else.
        await app.Until(() => turned.ToList(), t => t.SequenceEqual([true, false]), "the ring turning, then stopping");
    }

    [Fact]
    public async Task A_room_sandbox_moved_to_another_folder_is_linked_and_the_room_shown_is_mapped_to_the_drive_letter()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // A folder outside the room's own sandbox, holding one file to recognise it by.
        var folder = Directory.CreateTempSubdirectory("evtanix-moved-").FullName;
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "moved");
        // The room's own sandbox path, worked out from the room's id.
        var sandbox = AppUtils.GetSandboxedFileSystemPath(room.ChatRoom.Id.ToString());
        // Pointing the room's configuration at the other folder is expected to link the sandbox
        // path to it.
        await app.OnUi(() => chat.Data.Write(realm => room.ChatRoom.Configuration.SandboxedFileSystemPath = folder));
        // The moved folder's file must be visible through the sandbox path.
        await app.Until(() => File.Exists(Path.Combine(sandbox, "notes.txt")), what: "the sandbox linked to the moved folder");

        var drive = Path.Combine(Environment.GetEnvironmentVariable("SUBST_DRIVES"), "X");
        var configuration = app.Services.GetRequiredService<InstanceConfiguration>();
        try
        {
            // The selection is cleared and set again, so the room is shown anew with drive X in
            // force.
            await app.OnUi(() => { configuration.MappedDrive = MappedDrive.X; chat.SelectedChatRoom = null; chat.SelectedChatRoom = room.ChatRoom; });
            await app.Until(() => File.Exists(Path.Combine(drive, "notes.txt")), what: "the drive letter mapped to the room's folder");
        }
        finally
        {
            // Drive X is reset even when the wait fails, so later tests do not run with a mapped
            // drive.
            await app.OnUi(() => configuration.MappedDrive = MappedDrive.None);
        }
        // Showing the room anew with no drive set must remove the drive's path.
        await app.OnUi(() => { chat.SelectedChatRoom = null; chat.SelectedChatRoom = room.ChatRoom; });
        await app.Until(() => !Path.Exists(drive), what: "the drive letter unmapped");

        // Moved back, the room has a folder of its own again; moved once more while that folder holds a file, the file stays.
        await app.OnUi(() => chat.Data.Write(realm => room.ChatRoom.Configuration.SandboxedFileSystemPath = ""));
        // The room's own folder must exist again, without the moved folder's file.
        await app.Until(() => Directory.Exists(sandbox) && !File.Exists(Path.Combine(sandbox, "notes.txt")), what: "the room's own folder back");
        // A file of the room's own is written into the sandbox before it is moved once more.
        File.WriteAllText(Path.Combine(sandbox, "own.txt"), "own");
        await app.OnUi(() => chat.Data.Write(realm => room.ChatRoom.Configuration.SandboxedFileSystemPath = folder));
        await Task.Delay(2000);
        // The two seconds give the move time to happen, and the file must still be in the sandbox
        // afterwards.
        Assert.True(File.Exists(Path.Combine(sandbox, "own.txt")));
    }

    [Fact]
    public async Task A_dictated_message_goes_into_the_input_through_the_microphone_and_the_transcription()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // The microphone stand-in records this file: a second and a half of a 440 Hz tone, 16 kHz mono.
        var wav = Path.Combine(Directory.CreateTempSubdirectory("evtanix-voice-").FullName, "voice.wav");
        // 24000 samples at 16000 per second make 1.5 seconds. Each sample is 8000 ×
        // sin(2π·440·i/16000), a 440 Hz tone well within the 16-bit range.
        var samples = Enumerable.Range(0, 24000).Select(i => (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 16000))).ToArray();
        using (var w = new BinaryWriter(File.Create(wav)))
        {
            // The RIFF size is 36 plus the data bytes: 24000 samples × 2 bytes = 48000, so 48036.
            // It is followed by a fmt chunk of 16 bytes, format 1 (PCM) and 1 channel.
            w.Write("RIFF"u8); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
            // A rate of 16000 samples per second times a block of 2 bytes gives 32000 bytes per
            // second. The samples are 16-bit, and the data chunk is 48000 bytes.
            w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(samples.Length * 2);
            foreach (var sample in samples) w.Write(sample);
        }
        Environment.SetEnvironmentVariable("AUDIO_RECORDER_INPUT", wav);
        try
        {
            // The caret is put after "Hi", where the dictated text is expected to be inserted.
            await app.OnUi(() => { room.Input = "Hi"; chat.ChatRoomViewModel.InputSelectionStart = 2; });
            // The recording is awaited to its end, so the input is complete when read.
            await app.OnUi(() => chat.ChatRoomViewModel.StartVoiceRecordingCommand.Execute().ToTask());
        }
        finally
        {
            Environment.SetEnvironmentVariable("AUDIO_RECORDER_INPUT", null);
        }
        var input = await app.OnUi(() => room.Input);
        // The input must still begin with the typed "Hi", followed by two spaces and a line break.
        Assert.StartsWith("Hi  \n", input);
        // Encoded as MP3 (the encoder adds a few frames) and transcribed with the participants as context.
        Assert.Matches(@"MP3 recording of 1\.[5-7] seconds .* Context given: .*Participants:? Ana", input);
    }

    [Fact]
    public async Task The_room_view_browses_the_rooms_sandbox()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // The room's sandbox path, as the wrapper reports it.
        var sandbox = await app.OnUi(() => room.SandboxedFileSystemPath);
        Directory.CreateDirectory(Path.Combine(sandbox, "plans"));
        File.WriteAllText(Path.Combine(sandbox, "plans", "trip.md"), "# Trip");
        File.WriteAllText(Path.Combine(sandbox, "notes.txt"), "notes");
        // The file explorer is found inside the room view of the chat page's MainFrame region, by
        // its root path being the sandbox.
        var explorer = await app.Until(() => AppFixture.RegionFrame(app.ShellFrame.Content as ChatView, "MainFrame")?.Content is ChatRoomView view
            ? AppFixture.Descendants(view).OfType<FileExplorer>().FirstOrDefault(e => e.RootPath == sandbox) : null, what: "the room's file explorer");
        var list = await app.OnUi(() => AppFixture.Descendants(explorer).OfType<ListView>().Single());
        // Only rows laid out with a height count as drawn. They are sorted so the test does not
        // depend on the list's order.
        string[] Drawn() => AppFixture.Descendants(list).OfType<ListViewItem>().Where(i => i.ActualHeight > 0).Select(i => (string)i.Content).Order().ToArray();
        // The folder is expected to be listed with a trailing slash, after the file.
        await app.Until(Drawn, d => d.SequenceEqual(["notes.txt", "plans/"]), "the sandbox's entries drawn");
        File.WriteAllText(Path.Combine(sandbox, "later.txt"), "written later");
        // A file written after the explorer opened must appear without any action in the window.
        await app.Until(Drawn, d => d.Contains("later.txt"), "a file written later drawn");
        // Moving into the subfolder is expected to list ".." before its files, read here from the
        // list's items.
        await app.OnUi(() => explorer.CurrentPath = Path.Combine(sandbox, "plans"));
        Assert.Equal(["..", "trip.md"], await app.OnUi(() => ((IEnumerable<string>)list.ItemsSource).ToList()));
    }

    [Fact]
    public async Task A_message_in_Markdown_shows_the_image_its_relative_address_names_in_the_sandbox()
    {
        var (signedIn, chat, room) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        var sandbox = await app.OnUi(() => room.SandboxedFileSystemPath);
        // A Markdown image whose address is relative to the room's sandbox.
        await app.OnUi(() => { room.Input = "The plan: ![plan](./plan.png)"; return room.SendInputAsync(false); });
        // The image is found among the room view's images by the end of its source address.
        var image = await app.Until(() => AppFixture.RegionFrame(app.ShellFrame.Content as ChatView, "MainFrame")?.Content is ChatRoomView view
            ? AppFixture.Descendants(view).OfType<Image>().Select(i => (i.Source as BitmapImage)?.UriSource).FirstOrDefault(u => u?.ToString().EndsWith("plan.png") == true) : null, what: "the message's image");
        // The address must be the sandbox path string with "plan.png" appended.
        Assert.Equal(new Uri(sandbox + "plan.png"), image);
    }

    [Fact]
    public async Task New_rooms_take_the_default_settings_edited_on_the_settings_page()
    {
        var (signedIn, chat, first) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        // These are the default room settings of the settings page, not the settings of any one
        // room.
        var defaults = await app.Until(() => chat.ConfigurationViewModel.ChatRoomConfigurationViewModel, what: "the default room settings");
        Assert.True(defaults.IsDefault);
        // Defaults are changed before the new room is made, and the new room must take them.
        await app.OnUi(() => { defaults.ChatRoom_IsConfidential.Value = true; defaults.ChatRoom_AgentSpeed.Value = 0.25f; });
        await app.OnUi(() => chat.CreateChatRoom());
        var room = await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper is { } w && w != first ? w.ChatRoom : null, what: "the new room shown");
        // The new room must carry both changed defaults.
        Assert.Equal((true, 0.25f), await app.OnUi(() => (room.Configuration.IsConfidential, room.Configuration.AgentSpeed)));
        // A room made earlier must keep its settings and not follow the changed defaults.
        Assert.False(await app.OnUi(() => first.ChatRoom.Configuration.IsConfidential));
    }

    /// <summary>The rows the list named list of the chat page has drawn.</summary>
    private List<ListViewItem> Rows(string list) => AppFixture.Descendants(app.ShellFrame.Content as ChatView).OfType<ListView>()
        .Where(l => l.Name == list).SelectMany(AppFixture.Descendants).OfType<ListViewItem>().Where(r => r.ActualHeight > 0 && r.ContentTemplateRoot is { } root && AppFixture.Descendants(r).Contains(root)).ToList();

    /// <summary>Waits for the list named list of the chat page to draw a row of an item that matches.</summary>
    private Task<ListViewItem> Drawn(string list, Func<object, bool> item) => app.Until(() => Rows(list).FirstOrDefault(r => item(r.Content)), what: "a row drawn in " + list);

    /// <summary>
    /// The texts of the room's messages, read on the UI thread into a list in stored order.
    /// </summary>
    private Task<List<string>> Texts(ChatRoomWrapper room) => app.OnUi(() => room.ChatRoom.Messages.ToList().Select(m => m.Text).ToList());
}
