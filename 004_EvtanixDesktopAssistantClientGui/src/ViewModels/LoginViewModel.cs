/*
 * Drives the login screen from two observed values. While the authentication service reports
 * signed in, it navigates to the chat view; otherwise it starts an interactive sign-in. It also
 * copies the custom web UI's authorization address into a bindable Uri for a web view. The web
 * view reports each navigation back through OnWebViewNavigationStarting, which passes it to the
 * web UI. Both subscriptions are opened in the constructor and released by Dispose.
 */
using System;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.Extensions.Localization;
using Evtanix.DesktopAssistant.Client.Services;
using ReactiveUI;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public class LoginViewModel : ViewModelBase, IDisposable
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.LoginViewModel");

    private readonly INavigator _navigator;
    private readonly IUserAuthentication _userAuthentication;
    private CustomWebUi _customWebUi;
    private IDisposable _isAuthenticatedSubscription;
    private IDisposable _authorizationUriSubscription;
    private bool disposedValue;
    private string _uri;

    public string Uri
    {
        get => _uri;
        set
        {
            // Ordinal comparison with an early return means PropertyChanged fires only on a real
            // change, so setting the same address twice notifies nobody.
            if (string.Equals(_uri, value, StringComparison.Ordinal))
                return;
            _uri = value;
            ((IReactiveObject)this).RaisePropertyChanged(new PropertyChangedEventArgs(nameof(Uri)));
        }
    }

    public LoginViewModel(
        INavigator navigator,
        IStringLocalizer localizer,
        IUserAuthentication UserAuthentication,
        CustomWebUi CustomWebUi)
    {
        _navigator = navigator;
        _userAuthentication = UserAuthentication;
        _customWebUi = CustomWebUi;

        // WhenAnyValue emits the current value at once, so a signed-out state starts SignInAsync
        // as soon as this view model is built.
        _isAuthenticatedSubscription = _userAuthentication
            .WhenAnyValue(x => x.IsAuthenticated)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(async isAuthenticated =>
            {
                if (isAuthenticated)
                    await _navigator.NavigateViewModelAsync<ChatViewModel>(this);
                else
                    await _userAuthentication.SignInAsync();
            });

        // Observed on the main thread because setting Uri raises PropertyChanged for UI bindings.
        _authorizationUriSubscription = _customWebUi
            .WhenAnyValue(x => x.AuthorizationUri)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(authorizationUri =>
            {
                Uri = authorizationUri;
                AnotarLogger.Debug($"navigating to login page: Uri='{Uri}'");
            });
    }

    /// <summary>
    /// Forwards every navigation of the web view so the web UI can inspect the target address.
    /// </summary>
    public void OnWebViewNavigationStarting(string navigationUri)
    {
        _customWebUi.OnWebViewNavigationStarting(navigationUri);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            // Subscriptions are released only on the disposing path; with disposing false nothing
            // is touched.
            if (disposing)
            {
                _isAuthenticatedSubscription.Dispose();
                _authorizationUriSubscription.Dispose();
            }

            // Set on both paths, so a second Dispose call does nothing.
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Ne changez pas ce code. Placez le code de nettoyage dans la méthode 'Dispose(bool disposing)'
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
