// The account jobs at GUI level, through the program's own view models as App joins them, against
// the stand-in server the fixture hosts: the
// subscription paywall (SubscribeDialog) and App's crash handler.
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Evtanix.DesktopAssistant.Client.Gui.Uno;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.SemanticKernel;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;
using MongoDB.Bson;

namespace Evtanix.DesktopAssistant.Gui.Tests;

[Collection("App")]
public class AccountTests(AppFixture app)
{
    [Fact]
    public async Task Subscription_paywall_opens_for_an_unpaid_user_and_closing_it_signs_out()
    {
        Assert.Null(app.StandInError);
        var auth = app.Services.GetRequiredService<IUserAuthentication>();
        var subscription = app.Services.GetRequiredService<ICustomerSubscription>();
        await using var signedIn = await app.SignInAsync($"paywall-{Guid.NewGuid():N}@example.com");
        await app.Until(() => app.ShellFrame.Content as ChatView, what: "the chat page");
        var first = await app.Until(() => app.OpenDialog() as SubscribeDialog, what: "the subscribe dialog");
        Assert.IsType<SubscribeViewModel>(await app.OnUi(() => first.DataContext));
        Assert.False(await app.OnUi(() => subscription.IsSubscribed));

        await app.OnUi(() => first.Hide()); // closed as a user would, without a subscription
        await app.Until(() => !auth.IsAuthenticated && app.ShellFrame.Content is LoginPage, what: "the sign-out and the login page");
        // The chat pages earlier tests showed (their view models live on) each put up a paywall too, one after
        // the other: closed the same way, until none has come for a second.
        for (var quiet = System.Diagnostics.Stopwatch.StartNew(); quiet.Elapsed < TimeSpan.FromSeconds(1); await Task.Delay(100))
            if (await app.OnUi(() => app.OpenDialog() as SubscribeDialog) is { } more) { await app.OnUi(more.Hide); quiet.Restart(); }
    }

    [Fact]
    public async Task The_profile_editor_shows_the_chosen_avatar_lists_the_others_and_takes_lines_in_its_description()
    {
        var (signedIn, chat, _) = await app.SubscribedChatAsync();
        await using var _ = signedIn;
        await app.Until(() => app.OpenDialog() is null, what: "no dialog");
        var editing = app.OnUi(chat.EditUserAsync);
        var dialog = Assert.IsType<UserEditorDialog>(await app.Until(() => app.OpenDialog(), what: "the profile editor"));
        var (selector, description) = await app.OnUi(() => (AppFixture.Descendants(dialog).OfType<AvatarSelector>().Single(), AppFixture.Descendants(dialog).OfType<TextBox>().Single(t => Equals(t.Header, "Description"))));

        // The flyout lists "no avatar" and each picture of the avatars folder; choosing one shows it on the button.
        await app.OnUi(() => ((SplitButton)selector.Content).Flyout.ShowAt(selector));
        var avatars = await app.Until(() => VisualTreeHelper.GetOpenPopupsForXamlRoot(app.Shell.XamlRoot).SelectMany(p => AppFixture.Descendants(p.Child)).OfType<GridViewItem>().ToList(), l => l.Count > 1, "the avatars listed");
        var pictures = await app.OnUi(() => avatars.Select(a => ((a.ContentTemplateRoot as PersonPicture)?.ProfilePicture as BitmapImage)?.UriSource?.LocalPath).ToList());
        Assert.Equal(new AvatarCollection(null).GetAvatarIds().Select(id => AppUtils.GetAvatarsPath() + id).Prepend(null).Order(), pictures.Order());
        var (item, chosen) = await app.OnUi(() => avatars.Select(a => (a, a.Content)).First(a => a.Content is ObjectId));
        await app.OnUi(() => AppFixture.Click(item));
        await app.Until(() => (AppFixture.Descendants(selector).OfType<PersonPicture>().First().ProfilePicture as BitmapImage)?.UriSource?.LocalPath == AppUtils.GetAvatarsPath() + chosen, what: "the chosen avatar on the button");
        await app.OnUi(() => ((SplitButton)selector.Content).Flyout.Hide());

        // A picture added with "+" (the file picker hands its path to the command) becomes the avatar on the button at once.
        var picture = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        File.Copy(AppUtils.GetAvatarsPath() + chosen, picture);
        var editor = await app.OnUi(() => (UserEditorViewModel)dialog.DataContext);
        await app.OnUi(() => editor.AddAvatarCommand.Execute(picture).ToTask());
        chosen = await app.OnUi(() => (object)editor.User.AvatarId);
        await app.Until(() => (AppFixture.Descendants(selector).OfType<PersonPicture>().First().ProfilePicture as BitmapImage)?.UriSource?.LocalPath == AppUtils.GetAvatarsPath() + chosen, what: "the added avatar on the button");

        await app.OnUi(() => { description.Focus(Microsoft.UI.Xaml.FocusState.Programmatic); AppFixture.Type("line one", Windows.System.VirtualKey.Enter); AppFixture.Type("line two"); });
        Assert.Same(dialog, await app.OnUi(app.OpenDialog));
        // OK clicked as a user does: the description's text goes to the profile when the box loses the focus.
        await app.OnUi(() => AppFixture.Click(AppFixture.Descendants(dialog).OfType<Button>().Single(b => Equals(b.Content, "OK"))));
        await editing;
        Assert.Equal(("line one\rline two", chosen), await app.OnUi(() => (chat.Data.CurrentUser.Description, (object)chat.Data.CurrentUser.AvatarId)));
    }
}

[Collection("App")]
public class CrashHandlerTests(AppFixture app)
{
    /// <summary>
    /// Throws e on the UI thread from a Loaded handler of an element put into the window: a path on
    /// which Uno raises Application.UnhandledException (a DispatcherQueue callback, an async void
    /// continuation, a timer tick or an input event handler is not one; Uno only logs those).
    /// </summary>
    private Task ThrowOnUi(Exception e) => app.OnUi(() =>
    {
        var element = new Border();
        var popup = new Popup { Child = element, XamlRoot = app.Shell.XamlRoot };
        element.Loaded += (_, _) => { popup.IsOpen = false; throw e; };
        popup.IsOpen = true;
    });

    [Fact]
    public async Task OnUnhandledException_shows_subscription_and_time_out_messages_and_opens_FatalErrorDialog_for_others()
    {
        var info = app.Services.GetRequiredService<InfoDisplayViewModel>();
        await app.Until(() => app.OpenDialog() is null, what: "no dialog");

        async Task<(bool, string, string, InfoSeverity)> Shown(Exception e)
        {
            await app.OnUi(() => info.DisplayInformation("-"));
            await ThrowOnUi(e);
            return await app.Until(() => (info.IsOpen, info.Title, info.Message, info.Severity), s => s.Message != "-", "the info bar");
        }
        Assert.Equal((true, "AI request failed:", "Your account has no active subscription.", InfoSeverity.Error),
            await Shown(new HttpOperationException(System.Net.HttpStatusCode.PaymentRequired, "{\"error\":\"no active subscription\"}", "402", null)));
        Assert.Equal((true, "AI request failed:", "The remote AI service failed to respond in time.", InfoSeverity.Error),
            await Shown(new TaskCanceledException("slow")));
        Assert.Null(await app.OnUi(() => app.OpenDialog()));

        await ThrowOnUi(new InvalidOperationException("something broke"));
        var dialog = await app.Until(() => app.OpenDialog() as FatalErrorDialog, what: "the fatal error dialog");
        var text = await app.OnUi(() => AppFixture.Descendants(dialog).OfType<TextBlock>().Select(t => t.Text).ToList());
        Assert.Contains(text, t => t.StartsWith("An unhandled exception occured:") && t.Contains("System.InvalidOperationException: something broke"));
        await app.OnUi(() => dialog.Hide()); // its Exit button would end the program
        await app.Until(() => app.OpenDialog() is null, what: "the dialog to close");
        Assert.IsType<Shell>(await app.OnUi(() => App.MainWindow.Content));
    }

    [Fact]
    public async Task An_error_a_command_leaves_unhandled_reaches_the_crash_handler_through_the_dispatcher()
    {
        var (chat, _) = await app.Chat;
        await app.Until(() => app.OpenDialog() is null, what: "no dialog");
        var latest = StandInServer.Updates.Latest;
        StandInServer.Updates.Latest = "beta"; // not a version: comparing it throws
        try
        {
            await app.OnUi(() => ((System.Windows.Input.ICommand)chat.ConfigurationViewModel.CheckForUpdatesCommand).Execute(null)); // as its button does
            var dialog = await app.Until(() => app.OpenDialog() as FatalErrorDialog, what: "the fatal error dialog");
            Assert.Contains(await app.OnUi(() => AppFixture.Descendants(dialog).OfType<TextBlock>().Select(t => t.Text).ToList()), t => t.Contains("Versions must contain only numbers and dots"));
            await app.OnUi(() => dialog.Hide());
            await app.Until(() => app.OpenDialog() is null, what: "the dialog to close");
        }
        finally
        {
            StandInServer.Updates.Latest = latest;
        }
    }
}
