// One short test per navigation call the view models make, run through the app's own routes.
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Microsoft.UI.Xaml.Navigation;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Gui.Tests;

/// <summary>
/// Being in the App collection, these tests share one AppFixture with the other classes of that
/// collection, and xUnit runs them one at a time rather than in parallel, so each test sees the
/// shell as the test before it left it.
/// </summary>
[Collection("App")]
public class PageNavigationTests(AppFixture app)
{
    [Fact]
    public async Task Shell_starts_on_the_login_page_without_a_signed_in_user()
    {
        // The null-conditional on ShellFrame keeps the poll going while the frame does not exist
        // yet; Until returns once the content is a LoginPage.
        var page = await app.Until(() => app.ShellFrame?.Content as LoginPage, what: "the login page");
        Assert.IsType<ShellViewModel>(await app.OnUi(() => app.Shell.DataContext));
        Assert.IsType<LoginViewModel>(await app.OnUi(() => page.DataContext));
    }

    [Fact]
    public async Task Shell_route_Login_Chat_shows_chat_and_ChatViewModel_navigates_back_to_sign_in_when_not_authenticated()
    {
        var (chat, navigated) = await app.Chat;
        Assert.NotNull(chat);
        // With no signed-in user, the first two navigations must be the chat view pushed as New
        // and then a Back navigation to the login page; Take(2) ignores any navigation recorded
        // after those.
        Assert.Equal([(typeof(ChatView), NavigationMode.New), (typeof(LoginPage), NavigationMode.Back)], navigated.Take(2));
        // Waits for the frame to settle on the login page rather than reading its content once.
        await app.Until(() => app.ShellFrame.Content is LoginPage, what: "the login page");
    }

    [Fact]
    public async Task LoginViewModel_navigates_to_the_chat_view_model()
    {
        await app.Chat;
        // The pattern yields the LoginViewModel only once the login page carries it as
        // DataContext; until then it yields null and Until keeps waiting.
        var login = await app.Until(() => app.ShellFrame.Content is LoginPage { DataContext: LoginViewModel vm } ? vm : null);
        var shown = new TaskCompletionSource<object>();
        // The handler is attached before navigating so the chat view's Navigated event cannot be
        // missed; TrySetResult keeps the first content and ignores later navigations.
        await app.OnUi(() => app.ShellFrame.Navigated += (_, e) => shown.TrySetResult(e.Content));
        // Navigates with the login view model's own navigator, as the view model itself would.
        await app.OnUi(() => AppFixture.NavigatorOf(login).NavigateViewModelAsync<ChatViewModel>(login));
        // Awaiting shown inside OnUi reads the new view's DataContext on the UI thread.
        Assert.IsType<ChatViewModel>(await app.OnUi(async () => ((ChatView)await shown.Task).DataContext));
    }

    [Fact]
    public async Task ChatViewModel_shows_configuration_and_chat_room_in_its_MainFrame_region()
    {
        var (chat, _) = await app.Chat;
        // Waits until RegionFrame finds the frame of the region named MainFrame inside the chat
        // view.
        var frame = await app.Until(() => AppFixture.RegionFrame(app.ChatView, "MainFrame"));
        await app.OnUi(() => chat.SelectedMenuItem = "Settings");
        // Setting SelectedMenuItem drives the navigation; the frame must show a ConfigurationView
        // bound to the very ConfigurationViewModel instance the chat view model holds.
        await app.Until(() => frame.Content is ConfigurationView { DataContext: var vm } && vm == chat.ConfigurationViewModel, what: "the configuration view");
        await app.OnUi(() => chat.SelectedChatRoom = chat.Data.ChatRooms.First());
        // Selecting the first room switches the same frame to a ChatRoomView bound to
        // ChatRoomViewModel.
        await app.Until(() => frame.Content is ChatRoomView { DataContext: var vm } && vm == chat.ChatRoomViewModel, what: "the chat room view");
    }
}

/// <summary>
/// Each test starts a view model call without awaiting it, answers the dialog it opens through
/// app.Answer, and only then awaits the call, because the call stays pending while its dialog is
/// open.
/// </summary>
[Collection("App")]
public class DialogNavigationTests(AppFixture app)
{
    [Theory, InlineData(true), InlineData(false)]
    public async Task ChatViewModel_edits_the_user_in_UserEditorDialog(bool ok)
    {
        var (chat, _) = await app.Chat;
        var user = chat.Data.CurrentUser;
        string before = await app.OnUi(() => user.Name);
        var editing = app.OnUi(chat.EditUserAsync);
        // The name is edited in the dialog's own user object; OK must write it back, Cancel must
        // leave the original name.
        var (dialog, vm) = await app.Answer<UserEditorViewModel>(vm => { vm.User.Name = "Edited"; return ok ? vm.OkAsync() : vm.CancelAsync(); });
        await editing;
        Assert.IsType<UserEditorDialog>(dialog);
        // The editor works on another object than the stored user, which is why Cancel leaves
        // before in place.
        Assert.NotSame(user, vm.User);
        Assert.Equal(ok ? "Edited" : before, await app.OnUi(() => user.Name));
    }

    [Theory, InlineData(true), InlineData(false)]
    public async Task AgentListViewModel_edits_an_agent_in_AgentEditorDialog(bool ok)
    {
        var (chat, _) = await app.Chat;
        // A new agent not yet in the store; the name ends in True or False so the two theory cases
        // differ.
        var agent = new Agent { Name = "Agent " + ok };
        var editing = app.OnUi(() => chat.ChatRoomViewModel.AgentListViewModel.EditAgentAsync(agent));
        var (dialog, vm) = await app.Answer<AgentEditorViewModel>(vm => ok ? vm.OkAsync() : vm.CancelAsync());
        await editing;
        Assert.IsType<AgentEditorDialog>(dialog);
        Assert.Equal(agent.Id, vm.Agent.Id);
        // Only OK stores the agent, which Find on the main instance then returns.
        Assert.Equal(ok, await app.OnUi(() => chat.Data.GetMainInstance().Find<Agent>(agent.Id) is not null));
    }

    [Fact]
    public async Task AgentListViewModel_creates_an_agent_in_AgentEditorDialog()
    {
        var (chat, _) = await app.Chat;
        var creating = app.OnUi(chat.ChatRoomViewModel.AgentListViewModel.CreateAgentAsync);
        var (_, vm) = await app.Answer<AgentEditorViewModel>(vm => vm.OkAsync());
        await creating;
        // After OK the new agent must carry the default name New agent and be found in the store.
        Assert.Equal("New agent", vm.Agent.Name);
        Assert.True(await app.OnUi(() => chat.Data.GetMainInstance().Find<Agent>(vm.Agent.Id) is not null));
    }

    [Theory, InlineData(true), InlineData(false)]
    public async Task ChatRoomViewModel_edits_the_room_configuration_in_ChatRoomConfigurationEditorDialog(bool ok)
    {
        var (chat, _) = await app.Chat;
        // Waits until the room view model has a wrapped room to configure.
        var room = await app.Until(() => chat.ChatRoomViewModel.ChatRoomWrapper?.ChatRoom);
        var before = await app.OnUi(() => room.Configuration);
        var editing = app.OnUi(chat.ChatRoomViewModel.OpenConfigurationAsync);
        var (dialog, _) = await app.Answer<ChatRoomConfigurationEditorViewModel>(vm => ok ? vm.OkAsync() : vm.CancelAsync());
        await editing;
        Assert.IsType<ChatRoomConfigurationEditorDialog>(dialog);
        // OK replaces the room's Configuration object and Cancel keeps the same reference, so
        // ReferenceEquals is true only for Cancel.
        Assert.Equal(!ok, await app.OnUi(() => ReferenceEquals(before, room.Configuration)));
    }

    [Theory, InlineData(true), InlineData(false)]
    public async Task ConfigurationViewModel_adds_providers_and_models_through_their_editor_dialogs(bool ok)
    {
        var (chat, _) = await app.Chat;
        var configuration = chat.ConfigurationViewModel;
        var adding = app.OnUi(configuration.AddProviderAsync);
        var (dialog, provider) = await app.Answer<ExternalModelProviderEditorViewModel>(vm => { vm.ExternalModelProviderName = "p" + ok; return ok ? vm.OkAsync() : vm.CancelAsync(); });
        // AddProviderAsync returns whether the dialog was accepted, and only then is a provider
        // named pTrue in the list.
        Assert.Equal(ok, await adding);
        Assert.IsType<ExternalModelProviderEditorDialog>(dialog);
        Assert.Equal(ok, configuration.InstanceConfiguration.ExternalModelProviders.Any(p => p.Name == "p" + ok));

        // A provider named mTrue or mFalse is added directly so AddModelAsync has a provider to
        // add a model to.
        await app.OnUi(() => configuration.InstanceConfiguration.ExternalModelProviders.Add(new ExternalModelProvider { Name = "m" + ok }));
        adding = app.OnUi(() => configuration.AddModelAsync("m" + ok));
        (dialog, var model) = await app.Answer<ExternalModelEditorViewModel>(vm => ok ? vm.OkAsync() : vm.CancelAsync());
        Assert.Equal(ok, await adding);
        Assert.IsType<ExternalModelEditorDialog>(dialog);
        // The answer leaves the model name untouched, so new_model is what the editor starts with
        // in both cases.
        Assert.Equal("new_model", model.ExternalModelName);
    }

    [Fact]
    public async Task ConfigurationViewModel_edits_providers_and_models_in_their_editor_dialogs()
    {
        var (chat, _) = await app.Chat;
        var configuration = chat.ConfigurationViewModel;
        // MaxTokens 8 is the value checked at the end to prove that Cancel left the model
        // unchanged.
        var provider = new ExternalModelProvider { Name = "e", Models = { new ExternalModel { Name = "em", MaxTokens = 8, MaxCompletionTokens = 8 } } };
        await app.OnUi(() => configuration.InstanceConfiguration.ExternalModelProviders.Add(provider));
        var editing = app.OnUi(() => configuration.EditProviderAsync("e"));
        var (_, providerEditor) = await app.Answer<ExternalModelProviderEditorViewModel>(vm => { vm.ExternalModelProviderUrl = "http://e"; return vm.OkAsync(); });
        await editing;
        // OK writes the edited URL into the stored provider while the name stays e.
        Assert.Equal(("e", "http://e"), (providerEditor.ExternalModelProviderName, provider.Url));
        editing = app.OnUi(() => configuration.EditModelAsync(("e", "em")));
        var (_, modelEditor) = await app.Answer<ExternalModelEditorViewModel>(vm => { vm.ExternalModelMaxTokens = 4; return vm.CancelAsync(); });
        await editing;
        // Although the editor's MaxTokens was set to 4, Cancel leaves the stored model at 8.
        Assert.Equal(("em", 8), (modelEditor.ExternalModelName, provider.Models[0].MaxTokens));
    }

    [Theory, InlineData("Delete"), InlineData("Cancel")]
    public async Task AgentListViewModel_asks_before_deleting_an_agent_in_a_message_dialog(string answer)
    {
        var (chat, _) = await app.Chat;
        // The agent is written to the store first, so there is something for the delete to remove.
        var agent = await app.OnUi(() => chat.Data.Write(realm => realm.Add(new Agent { Name = "Bob" })));
        var deleting = app.OnUi(() => chat.ChatRoomViewModel.AgentListViewModel.DeleteAgentAsync(agent));
        // app.Click presses the named button of the message dialog; the text it returns must hold
        // the question with the agent's name.
        Assert.Contains("Are you sure you want to delete Bob?", await app.Click(answer));
        await deleting;
        // The agent remains only when Cancel was pressed.
        Assert.Equal(answer == "Cancel", await app.OnUi(() => chat.Data.GetMainInstance().Find<Agent>(agent.Id) is not null));
    }

    [Fact]
    public async Task ChatViewModel_asks_before_archiving_several_chat_rooms_in_a_message_dialog()
    {
        var (chat, _) = await app.Chat;
        // Two new rooms make the question use the count 2; only its wording is checked, after
        // Cancel.
        var archiving = app.OnUi(() => chat.ArchiveChatRoomsAsync([new ChatRoom(), new ChatRoom()]));
        Assert.Contains("Are you sure you want to delete 2 chat rooms?", await app.Click("Cancel"));
        await archiving;
    }
}
