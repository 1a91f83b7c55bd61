/*
 * Lets a view carry out MSAL's interactive login. AcquireAuthorizationCodeAsync publishes the URI
 * to open and returns a pending task. OnWebViewNavigationStarting completes that task once
 * navigation reaches the redirect URI. Starting a new attempt cancels any pending one.
 */
using Microsoft.Identity.Client.Extensibility;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public partial class CustomWebUi : ReactiveObject, ICustomWebUi
    {
        private string _redirectUri;
        private CancellationToken _cancellationToken;
        private TaskCompletionSource<Uri> _tcs;

        [Reactive] public partial string AuthorizationUri { get; private set; }

        public CustomWebUi()
        {
            _redirectUri = "";
            AuthorizationUri = "";
        }

        public Task<Uri> AcquireAuthorizationCodeAsync(Uri AuthorizationUri, Uri RedirectUri, CancellationToken CancellationToken)
        {
            if (_tcs is not null)
            {
                _tcs.TrySetCanceled();
                _tcs = null;
            }

            _redirectUri = RedirectUri.ToString();
            _cancellationToken = CancellationToken;
            this.AuthorizationUri = AuthorizationUri.ToString();
            _tcs = new TaskCompletionSource<Uri>();
            // Captured locally so the cancellation callback ends this attempt, not a later one
            // stored in _tcs.
            var tcs = _tcs;
            CancellationToken.Register(() => tcs.TrySetCanceled());
            return _tcs.Task;
        }

        public void OnWebViewNavigationStarting(string NavigationUri)
        {
            if (_tcs is null)
            {
                return; // No login attempt
            }
            if (_cancellationToken.IsCancellationRequested)
            {
                _tcs.TrySetCanceled();
                _tcs = null;
                return; // Login cancelled
            }
            // A prefix match completes the task with the full navigated URI, including the query
            // that holds the authorization response.
            if (!NavigationUri.StartsWith(_redirectUri))
            {
                return; // Not a response
            }
            _tcs.SetResult(new Uri(NavigationUri));
            _tcs = null;
        }
    }
}
