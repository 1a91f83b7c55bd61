// Starts the real program once per test run, in-process on its own thread, as Program.Main does,
// under the X server at DISPLAY (an Xvfb of its own when there is none) with a fresh data folder.
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using Evtanix.DesktopAssistant.Client.Gui.Uno;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Gui.Wrappers;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Automation.Provider;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using MongoDB.Bson;
using Uno.Extensions.Navigation;
using Windows.UI.Input.Preview.Injection;

namespace Evtanix.DesktopAssistant.Gui.Tests;

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture> { }

public sealed class AppFixture : IDisposable
{
    public string DataFolder { get; }

    public AppFixture()
    {
        string display = Environment.GetEnvironmentVariable("DISPLAY");
        // The X client library reads the native environment, which Environment.SetEnvironmentVariable leaves alone.
        if (string.IsNullOrEmpty(display))
        {
            Environment.SetEnvironmentVariable("DISPLAY", display = ":99");
            setenv("DISPLAY", display, 1);
        }
        string socket = "/tmp/.X11-unix/X" + display.TrimStart(':').Split('.')[0];
        if (!Accepts(socket))
        {
            // The server lives as long as this test process (the program stays connected to the end).
            Process.Start("sh", ["-c", $"Xvfb {display} -screen 0 1280x800x24 -nolisten tcp 2>/dev/null & x=$!; " +
                $"while kill -0 {Environment.ProcessId} 2>/dev/null; do sleep 1; done; kill $x"]);
            WaitFor(() => Accepts(socket), "the X server");
        }
        StartStandIn();
        // As start.sh: the stand-ins of the Windows programs first on PATH, the drive letters of SUBST's in a folder of this run.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "EvtanixDesktopAssistant.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "WindowsPrograms") + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("SUBST_DRIVES", Directory.CreateTempSubdirectory("evtanix-drives-").FullName);
        DataFolder = Directory.CreateTempSubdirectory("evtanix-gui-").FullName + "/";
        Environment.SetEnvironmentVariable("EVTANIX_APPDATA", DataFolder);
        // ReactiveUI, finding a test runner, would keep Program.Main's UI-thread scheduler to the UI
        // thread alone and run "main thread" work inline on any other thread.
        Splat.ModeDetector.OverrideModeDetector(new NotATest());
        new Thread(() => Client.Gui.Uno.Program.Main([])) { IsBackground = true, Name = "App" }.Start();
        WaitFor(() => App.Host is not null && App.MainWindow?.Content is Shell, "the Shell");
    }

    private Microsoft.AspNetCore.Builder.WebApplication _standIn;

    /// <summary>Why the stand-in server could not start (its port taken), else null.</summary>
    public Exception StandInError { get; private set; }

    /// <summary>
    /// The stand-in server at the program's own addresses (appsettings.json: 127.0.0.1:7443), in this
    /// process, its certificate made trusted before the program's first connection.
    /// </summary>
    private void StartStandIn()
    {
        var data = Path.Combine(Path.GetTempPath(), "standin-gui-tests");
        Environment.SetEnvironmentVariable("STANDIN_DATA", data);
        _standIn = StandInServer.StandInHost.Create(["--urls=https://127.0.0.1:7443/"]);
        // Trusted before the server starts: starting builds the certificate's chain, and the process keeps the trust
        // store it read then for some seconds, so a certificate trusted after it would be refused meanwhile.
        var trusted = "/usr/local/share/ca-certificates/standin-gui-tests.crt";
        if (!File.Exists(trusted) || File.ReadAllText(trusted) != File.ReadAllText(Path.Combine(data, "standin.crt")))
        {
            File.Copy(Path.Combine(data, "standin.crt"), trusted, true);
            // One update at a time: the other test project updates the trust store too, and concurrent runs write one bundle.
            Process.Start("flock", ["/tmp/update-ca-certificates.lock", "update-ca-certificates"]).WaitForExit();
        }
        try { _standIn.StartAsync().GetAwaiter().GetResult(); }
        catch (IOException e) { (StandInError, _standIn) = (e, null); } // the tests without it still run
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    public Shell Shell => (Shell)App.MainWindow.Content;
    public IServiceProvider Services => App.Host.Services;

    /// <summary>The Frame of the shell's root region (where Login and Chat are shown).</summary>
    public Frame ShellFrame => Shell.ContentControl.Content as Frame;

    /// <summary>Runs f on the UI thread (the window's DispatcherQueue) and returns its result.</summary>
    public Task<T> OnUi<T>(Func<Task<T>> f)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        App.MainWindow.DispatcherQueue.TryEnqueue(async () =>
        {
            try { done.SetResult(await f()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task;
    }

    public Task<T> OnUi<T>(Func<T> f) => OnUi(() => Task.FromResult(f()));
    public Task OnUi(Func<Task> f) => OnUi(async () => { await f(); return true; });
    public Task OnUi(Action f) => OnUi(() => { f(); return true; });

    public ChatView ChatView { get; private set; }

    /// <summary>The Frame of a region (uen:Region.Name) inside a view.</summary>
    public static Frame RegionFrame(DependencyObject root, string name)
        => Descendants(root).OfType<FrameworkElement>().FirstOrDefault(e => Uno.Extensions.Navigation.UI.Region.GetName(e) == name) as Frame;

    private Task<(ChatViewModel Chat, List<(Type Page, NavigationMode Mode)> Navigated)> _chat;

    /// <summary>
    /// The Chat page as the Shell shows it after sign-in (its route "Login/Chat", through the shell
    /// view model's navigator), with a local user in the database (what ShellViewModel does with
    /// the signed-in user's id), and the pages the shell's frame went through meanwhile. No one is
    /// signed in, so ChatViewModel navigates back to the login page at once: ChatView stays the
    /// view of its navigator, off screen.
    /// </summary>
    public Task<(ChatViewModel Chat, List<(Type Page, NavigationMode Mode)> Navigated)> Chat => _chat ??= OnUi(async () =>
    {
        Services.GetRequiredService<RealmWrapper>().UserId = ObjectId.GenerateNewId();
        var navigated = new List<(Type, NavigationMode)>();
        ChatViewModel chat = null;
        ShellFrame.Navigated += (_, e) =>
        {
            navigated.Add((e.Content.GetType(), e.NavigationMode));
            if (e.Content is ChatView { DataContext: ChatViewModel vm } view) (chat, ChatView) = (chat ?? vm, ChatView ?? view);
        };
        await NavigatorOf(Shell.DataContext).NavigateRouteAsync(Shell.DataContext, "Login/Chat");
        return (chat, navigated);
    });

    /// <summary>
    /// Signs the program in as email, subscribed first to product (a plan's id in Constants) by the
    /// test's own call to the stand-in when one is given: a second endpoint completes the interactive sign-in with its own web UI into the
    /// program's token cache, and the program takes it up with its silent sign-in (the sign-in page's
    /// loops, one per login view model the earlier tests left, would cancel each other's pages).
    /// Disposing signs out and gives the realm back the user it had.
    /// </summary>
    public async Task<IAsyncDisposable> SignInAsync(string email, string product = null)
    {
        var webUi = new CustomWebUi();
        var side = new AzureAdB2cApiEndpoint(Services.GetRequiredService<AzureAdB2cApiEndpointConfiguration>(), Services.GetRequiredService<TokenCacheHelper>(), webUi);
        using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var signedIn = side.SignInAsync();
        var page = await Until(() => webUi.AuthorizationUri is { Length: > 0 } u ? u : null, what: "the sign-in page");
        var response = await browser.GetAsync(page + "&email=" + Uri.EscapeDataString(email) + "&name=Ana");
        webUi.OnWebViewNavigationStarting(response.Headers.Location!.ToString());
        await signedIn;
        if (product is not null) StandInServer.Backend.Subscribe(side.UserId, product);
        var auth = Services.GetRequiredService<IUserAuthentication>();
        var userId = await OnUi(() => Services.GetRequiredService<RealmWrapper>().UserId);
        Assert.True(await OnUi(() => auth.SilentSignInAsync()));
        return new SignOut(this, auth, userId);
    }

    /// <summary>
    /// Signs in as a new user subscribed to plan 2 (the agents' default model needs its feature level)
    /// and opens a new room of their own on the chat page (the rooms of one data folder are everyone's).
    /// </summary>
    public async Task<(IAsyncDisposable SignedIn, ChatViewModel Chat, ChatRoomWrapper Room)> SubscribedChatAsync()
    {
        Assert.Null(StandInError);
        var signedIn = await SignInAsync($"user-{Guid.NewGuid():N}@example.com", Core.Constants.PLAN_2_STRIPE_PROD_ID);
        var chat = await Until(() => ShellFrame.Content is ChatView { DataContext: ChatViewModel vm } ? vm : null, what: "the chat page");
        var before = await OnUi(() => chat.Data.ChatRooms.ToList());
        await OnUi(() => chat.CreateChatRoom());
        var room = await Until(() => chat.ChatRoomViewModel.ChatRoomWrapper is { } w && !before.Contains(w.ChatRoom) ? w : null, what: "a new room shown");
        return (signedIn, chat, room);
    }

    private sealed class SignOut(AppFixture app, IUserAuthentication auth, ObjectId? userId) : IAsyncDisposable
    {
        public async ValueTask DisposeAsync()
        {
            await app.OnUi(() => auth.SignOutAsync());
            await app.Until(() => app.ShellFrame.Content as LoginPage, what: "the login page");
            await app.OnUi(() => app.Services.GetRequiredService<RealmWrapper>().UserId = userId);
        }
    }

    /// <summary>Polls cond on the UI thread until it holds (10 s at most).</summary>
    public Task<T> Until<T>(Func<T> value, Func<T, bool> cond = null, string what = "the condition") => Until(value, TimeSpan.FromSeconds(10), what, cond);

    /// <summary>Polls cond on the UI thread until it holds, for at most time.</summary>
    public async Task<T> Until<T>(Func<T> value, TimeSpan time, string what, Func<T, bool> cond = null)
    {
        cond ??= v => v is not null && !Equals(v, false);
        for (var sw = Stopwatch.StartNew(); sw.Elapsed < time; await Task.Delay(50))
        {
            var v = await OnUi(value);
            if (cond(v)) return v;
        }
        throw new TimeoutException("Timed out waiting for " + what);
    }

    /// <summary>
    /// Clicks as click does (on the UI thread), and again, three times at most, while done does not hold
    /// within two seconds: a click misses when the layout moves meanwhile (a row laid out anew, an info bar opening).
    /// </summary>
    public async Task ClickUntil(Action click, Func<bool> done, string what)
    {
        for (var tries = 0; tries < 3; tries++)
        {
            await OnUi(click);
            for (var sw = Stopwatch.StartNew(); sw.Elapsed < TimeSpan.FromSeconds(2); await Task.Delay(50))
                if (await OnUi(done)) return;
        }
        throw new TimeoutException("Timed out waiting for " + what);
    }

    /// <summary>The ContentDialog open in the window, if any.</summary>
    public ContentDialog OpenDialog() => VisualTreeHelper.GetOpenPopupsForXamlRoot(Shell.XamlRoot)
        .Select(p => p.Child).OfType<ContentDialog>().FirstOrDefault(d => d.IsLoaded);

    /// <summary>
    /// Waits for the open dialog whose view model is a TViewModel, answers it through answer (the view
    /// model's own OK or Cancel) on the UI thread, and waits until it is closed.
    /// </summary>
    public async Task<(ContentDialog Dialog, TViewModel ViewModel)> Answer<TViewModel>(Func<TViewModel, Task> answer)
    {
        var dialog = await Until(() => OpenDialog() is { DataContext: TViewModel } d ? d : null, what: "a dialog of " + typeof(TViewModel).Name);
        var vm = (TViewModel)await OnUi(() => dialog.DataContext);
        await OnUi(() => answer(vm));
        await Until(() => OpenDialog() is null, what: "the dialog to close");
        return (dialog, vm);
    }

    /// <summary>Waits for a message dialog and clicks its button labelled label; returns the dialog's texts.</summary>
    public async Task<string[]> Click(string label)
    {
        var buttons = await Until(() => OpenDialog() is { } d ? Descendants(d).OfType<Button>().ToList() : null, b => b?.Count > 0, "a message dialog");
        var texts = await OnUi(() => Descendants(OpenDialog()).OfType<TextBlock>().Select(t => t.Text).ToArray());
        await OnUi(() => ((IInvokeProvider)new ButtonAutomationPeer(buttons.Single(b => Equals(b.Content, label)))).Invoke());
        await Until(() => OpenDialog() is null, what: "the dialog to close");
        return texts;
    }

    /// <summary>Scrolls element into view and clicks its middle with the mouse through the window's input, as a user does (on the UI thread).</summary>
    public static void Click(FrameworkElement element, bool right = false, int times = 1)
    {
        element.StartBringIntoView(new BringIntoViewOptions { AnimationDesired = false });
        element.UpdateLayout();
        var at = element.TransformToVisual(null).TransformPoint(new Windows.Foundation.Point(element.ActualWidth / 2, element.ActualHeight / 2));
        var (down, up) = right ? (InjectedInputMouseOptions.RightDown, InjectedInputMouseOptions.RightUp) : (InjectedInputMouseOptions.LeftDown, InjectedInputMouseOptions.LeftUp);
        InputInjector.TryCreate().InjectMouseInput(Enumerable.Repeat(new[] { new InjectedInputMouseInfo { MouseOptions = down }, new InjectedInputMouseInfo { MouseOptions = up } }, times)
            .SelectMany(c => c).Prepend(new InjectedInputMouseInfo { MouseOptions = InjectedInputMouseOptions.Move, DeltaX = (int)at.X, DeltaY = (int)at.Y }));
    }

    /// <summary>Types text, then presses the given keys, key by key through the window's input (on the UI thread).</summary>
    public static void Type(string text, params Windows.System.VirtualKey[] keys) => InputInjector.TryCreate().InjectKeyboardInput(
        text.Select(c => new InjectedInputKeyboardInfo { KeyOptions = InjectedInputKeyOptions.Unicode, ScanCode = c })
            .Concat(keys.Select(k => new InjectedInputKeyboardInfo { VirtualKey = (ushort)k }))
            .SelectMany(down => new[] { down, new InjectedInputKeyboardInfo { KeyOptions = down.KeyOptions | InjectedInputKeyOptions.KeyUp, ScanCode = down.ScanCode, VirtualKey = down.VirtualKey } }));

    /// <summary>
    /// Opens a menu by open (on the UI thread, again while none shows: an info bar opening moves what
    /// was clicked), clicks its item labelled text and waits for the menu to close.
    /// </summary>
    public async Task ClickMenuItem(Action open, string text)
    {
        IEnumerable<MenuFlyoutItem> Items() => VisualTreeHelper.GetOpenPopupsForXamlRoot(Shell.XamlRoot).SelectMany(p => Descendants(p.Child)).OfType<MenuFlyoutItem>();
        MenuFlyoutItem item = null;
        for (var sw = Stopwatch.StartNew(); item is null; item = await OnUi(() => Items().FirstOrDefault(i => i.Text == text)))
        {
            if (sw.Elapsed > TimeSpan.FromSeconds(10)) throw new TimeoutException("Timed out waiting for the menu item " + text);
            if (await OnUi(() => !Items().Any())) await OnUi(open);
            await Task.Delay(200);
        }
        await OnUi(() => ((IInvokeProvider)new MenuFlyoutItemAutomationPeer(item)).Invoke());
        await Until(() => !Items().Any(), what: "the menu to close");
    }

    public static IEnumerable<DependencyObject> Descendants(DependencyObject root) => Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(root))
        .Select(i => VisualTreeHelper.GetChild(root, i)).SelectMany(c => Descendants(c).Prepend(c));

    /// <summary>
    /// The navigator the stub gave a view model (from DI, in the view model's scope). The stub has
    /// no public way to ask a view for its navigator, so this reads the view model's own field.
    /// </summary>
    public static INavigator NavigatorOf(object viewModel) => (INavigator)viewModel.GetType()
        .GetField("_navigator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel);

    private static bool Accepts(string socket)
    {
        using var s = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        try { s.Connect(new UnixDomainSocketEndPoint(socket)); return true; }
        catch (SocketException) { return false; }
    }

    private static void WaitFor(Func<bool> cond, string what)
    {
        for (var sw = Stopwatch.StartNew(); !cond(); Thread.Sleep(100))
            if (sw.Elapsed > TimeSpan.FromSeconds(60)) throw new TimeoutException("Timed out waiting for " + what);
    }

    public void Dispose()
    {
        NLog.LogManager.Shutdown(); // else the program's log file comes back
        _standIn?.DisposeAsync().AsTask().GetAwaiter().GetResult();
        try { Directory.Delete(DataFolder, true); } catch (Exception) { }
    }
}

internal sealed class NotATest : Splat.IModeDetector { public bool? InUnitTestRunner() => false; }
