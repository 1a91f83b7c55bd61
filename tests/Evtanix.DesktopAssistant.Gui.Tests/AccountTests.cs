// The account jobs at GUI level, through the program's own view models as App joins them, against
// the stand-in server the fixture hosts: the
// subscription paywall (SubscribeDialog) and App's crash handler.
using System.Reactive.Linq;
using Evtanix.DesktopAssistant.Client.Gui.Uno;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.SemanticKernel;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;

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
}
