/*
 * Signs users in against Azure AD B2C through MSAL and sends HTTP requests with a bearer token to
 * a configured API. The constructor builds authority URLs and scopes from the configuration,
 * creates the public client app and binds its token cache to the helper. It also starts a
 * 30-minute timer that refreshes the token. Every sign-in, refresh, profile-edit or sign-out path
 * assigns the AuthenticationResult property. Its setter keeps the reactive user properties in
 * step. SendAsync refreshes the token first if it is close to expiry, and Dispose stops the timer.
 */
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensibility;
using Microsoft.Identity.Web;
using Newtonsoft.Json.Linq;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Threading.Tasks;


using NLog;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public partial class AzureAdB2cApiEndpoint : ReactiveObject, IApiEndpoint, IUserAuthentication, IDisposable
    {
        private static Logger AnotarLogger = LogManager.GetCurrentClassLogger();
        private readonly TokenCacheHelper _tokenCacheHelper;
        private readonly ICustomWebUi _customWebUi;
        private readonly IDisposable _timer;
        // Azure AD B2C Coordinates
        private readonly string _tenantName;
        private readonly string _tenant;
        private readonly string _azureAdB2CHostname;
        private readonly string _clientId;
        private readonly string _redirectUri;
        private readonly string _policySignUpSignIn;
        private readonly string _policyEditProfile;
        private readonly string _policyResetPassword;
        private readonly string _authorityBase;
        private readonly string _authoritySignUpSignIn;
        private readonly string _authorityEditProfile;
        private readonly string _authorityResetPassword;
        private readonly string[] _apiScopes;

        private IPublicClientApplication _publicClientApp;
        private AuthenticationResult _authenticationResult;
        /// <summary>
        /// Static, so every instance shares one HttpClient and its connections.
        /// </summary>
        private static HttpClient _httpClient = new HttpClient();

        public string ApiEndpoint { get; }

        /// <summary>
        /// The refresh timer is created here and is observed on the ReactiveUI main-thread
        /// scheduler, so property-change notifications from a timed refresh are raised there. The
        /// timer runs until Dispose is called.
        /// </summary>
        public AzureAdB2cApiEndpoint(AzureAdB2cApiEndpointConfiguration Configuration, TokenCacheHelper TokenCacheHelper, ICustomWebUi CustomWebUi)
        {
            string msg = "initializing API endpoint";
            AnotarLogger.Info(msg);
            _tokenCacheHelper = TokenCacheHelper;
            _customWebUi = CustomWebUi;
            _tenantName = Configuration.TenantName;
            // Derives the tenant domain, e.g. TenantName "foo" gives "foo.onmicrosoft.com", which
            // is used in both the authority path and the scope URIs.
            _tenant = _tenantName + ".onmicrosoft.com";
            // A non-empty AuthorityHost replaces the default "<tenant>.b2clogin.com" host for the
            // authorities only.
            _azureAdB2CHostname = string.IsNullOrEmpty(Configuration.AuthorityHost) ? _tenantName + ".b2clogin.com" : Configuration.AuthorityHost;
            _clientId = Configuration.ClientId;
            // The redirect URI always uses the "<tenant>.b2clogin.com" host, even when
            // AuthorityHost overrides the authority host.
            _redirectUri = $"https://{_tenantName}.b2clogin.com/oauth2/nativeclient";
            _policySignUpSignIn = Configuration.PolicySignUpSignIn;
            _policyEditProfile = Configuration.PolicyEditProfile;
            _policyResetPassword = Configuration.PolicyResetPassword;
            _authorityBase = $"https://{_azureAdB2CHostname}/tfp/{_tenant}/";
            _authoritySignUpSignIn = _authorityBase + _policySignUpSignIn;
            _authorityEditProfile = _authorityBase + _policyEditProfile;
            _authorityResetPassword = _authorityBase + _policyResetPassword;
            ApiEndpoint = Configuration.ApiEndpoint;
            _apiScopes = Configuration.ApiScopes.Select(x => $"https://{_tenant}/api/{x}").ToArray();

            // Sign-up/sign-in is the app-wide default authority. The interactive calls pass their
            // own authority per request to switch policy.
            _publicClientApp = PublicClientApplicationBuilder
                .Create(_clientId)
                .WithB2CAuthority(_authoritySignUpSignIn) // Set the default authority.
                .WithRedirectUri(_redirectUri)
                .WithLogging((level, message, containsPii) =>
                {
                    // Routes MSAL log levels to NLog levels. Always maps to Debug. The builder
                    // passes false for PII logging and a minimum level of Info.
                    switch (level)
                    {
                        case Microsoft.Identity.Client.LogLevel.Always:
                            AnotarLogger.Debug(message);
                            break;
                        case Microsoft.Identity.Client.LogLevel.Error:
                            AnotarLogger.Error(message);
                            break;
                        case Microsoft.Identity.Client.LogLevel.Warning:
                            AnotarLogger.Warn(message);
                            break;
                        case Microsoft.Identity.Client.LogLevel.Info:
                            AnotarLogger.Info(message);
                            break;
                        case Microsoft.Identity.Client.LogLevel.Verbose:
                            AnotarLogger.Trace(message);
                            break;
                    }
                }, Microsoft.Identity.Client.LogLevel.Info, false)
                .Build();
            // The cache is bound before any token call, so accounts cached by the helper are
            // visible to GetAccountsAsync in SilentSignInAsync.
            _tokenCacheHelper.Bind(_publicClientApp.UserTokenCache);

            // refresh the authentication token every 30 minutes
            _timer = Observable.Timer(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(30))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(async x =>
                {
                    // A failed refresh is logged; the next one tries again.
                    try { await RefreshTokenAsync(); }
                    catch (Exception ex) { AnotarLogger.Warn(ex, "failed to refresh authentication token"); }
                });
        }

        /// <summary>
        /// The single place where authentication state changes. Assigning a result fills the user
        /// properties from its claims, and assigning null marks the user signed out.
        /// </summary>
        public AuthenticationResult AuthenticationResult
        {
            get => _authenticationResult;
            private set
            {
                // Reference equality. Reassigning the same object raises no notification and
                // writes no log.
                if (_authenticationResult == value) { return; }
                _authenticationResult = value;
                this.RaisePropertyChanged(nameof(AuthenticationResult));

                if (_authenticationResult != null)
                {
                    IsAuthenticated = true;
                    // The claims helpers read the object id, emails and name claims from the
                    // token's principal.
                    UserId = _authenticationResult.ClaimsPrincipal.GetObjectId();
                    Email = _authenticationResult.ClaimsPrincipal.GetEmails();
                    DisplayName = _authenticationResult.ClaimsPrincipal.GetName();
                    AccessToken = _authenticationResult.AccessToken;

                    string msg = $"user authenticated:"
                        + $" Id='{UserId}', Email='{Email}', DisplayName='{DisplayName}'";
                    AnotarLogger.Info(msg);
                }
                else
                {
                    IsAuthenticated = false;
                    UserId = Email = DisplayName = null;

                    string msg = "user not authenticated";
                    AnotarLogger.Info(msg);
                }
            }
        }

        [Reactive] public partial bool IsAuthenticated { get; private set; }
        [Reactive] public partial string UserId { get; private set; }
        [Reactive] public partial string Email { get; private set; }
        [Reactive] public partial string DisplayName { get; private set; }
        [Reactive] public partial string AccessToken { get; private set; }

        public async Task RefreshTokenAsync(bool IfNeeded = false)
        {
            // The lifted comparison is false when there is no result. For example, if ExpiresOn is
            // 10:04 and the time is 10:00, then 10:04 <= 10:05 and the token counts as about to
            // expire.
            bool AboutToExpire = AuthenticationResult?.ExpiresOn <= DateTime.UtcNow.AddMinutes(5);
            // With IfNeeded, the method returns early unless expiry is within five minutes, and
            // also when no one is signed in. The timer passes false, so it always refreshes.
            if (IfNeeded && AboutToExpire == false) { return; }

            string msg = $"refreshing authentication token: IfNeeded={IfNeeded}, AboutToExpire={AboutToExpire}";
            AnotarLogger.Info(msg);
            // A failed silent refresh has already set AuthenticationResult to null, so the user
            // reads as signed out after this warning.
            bool Success = await SilentSignInAsync();
            if (!Success)
            {
                msg = "failed to refresh authentication token";
                AnotarLogger.Warn(msg);
            }
        }

        public async Task<bool> SilentSignInAsync()
        {
            string msg = "acquiring authentication token silently";
            AnotarLogger.Debug(msg);
            try
            {
                var Accounts = await _publicClientApp.GetAccountsAsync();
                // Uses the first cached account only. MSAL exceptions other than
                // MsalUiRequiredException are not caught and reach the caller.
                var firstAccount = Accounts.FirstOrDefault();
                AuthenticationResult = await _publicClientApp.AcquireTokenSilent(_apiScopes, firstAccount).ExecuteAsync();
                return true;
            }
            catch (MsalUiRequiredException)
            {
                msg = "no valid authentication token found";
                AnotarLogger.Debug(msg);
                // Clearing the result signals that interactive sign-in is required.
                AuthenticationResult = null;
                return false;
            }
        }

        public async Task<bool> SignInAsync()
        {
            string msg;
            // Repeats the interactive prompt until a result is set. MSAL errors without the reset
            // code are swallowed and the prompt is shown again. The method only ever returns true.
            while (IsAuthenticated == false)
            {
                try
                {
                    msg = "acquiring authentication token interactively";
                    AnotarLogger.Debug(msg);
                    AuthenticationResult = await _publicClientApp.AcquireTokenInteractive(_apiScopes)
                        .WithCustomWebUi(_customWebUi)
                        .WithPrompt(Prompt.ForceLogin)
                        .WithB2CAuthority(_authoritySignUpSignIn)
                        .ExecuteAsync();
                }
                catch (MsalException ex)
                {
                    // This B2C error code in the message selects the reset-password policy. If the
                    // reset succeeds, its result sets IsAuthenticated and ends the loop. If it is
                    // aborted, the loop returns to a forced login.
                    if (ex.Message.Contains("AADB2C90118"))
                    {
                        msg = "user forgot his password";
                        AnotarLogger.Debug(msg);

                        try
                        {
                            AuthenticationResult = await _publicClientApp.AcquireTokenInteractive(_apiScopes)
                                .WithCustomWebUi(_customWebUi)
                                .WithPrompt(Prompt.NoPrompt)
                                .WithB2CAuthority(_authorityResetPassword)
                                .ExecuteAsync();
                        }
                        catch (MsalException)
                        {
                            msg = "password reset aborted";
                            AnotarLogger.Warn(msg);
                        }
                    }
                }
            }

            return true;
        }

        public async Task<bool> EditProfileAsync()
        {
            string msg;
            msg = "editing authentication profile";
            AnotarLogger.Debug(msg);
            // Runs the edit-profile policy and replaces the current result with the one it
            // returns. Any exception propagates, so true means the edit completed.
            AuthenticationResult = await _publicClientApp.AcquireTokenInteractive(_apiScopes)
                .WithCustomWebUi(_customWebUi)
                .WithPrompt(Prompt.NoPrompt)
                .WithB2CAuthority(_authorityEditProfile)
                .WithPrompt(Prompt.NoPrompt)
                .ExecuteAsync();
            return true;
        }

        public async Task SignOutAsync()
        {
            string msg = "signing out";
            AnotarLogger.Debug(msg);

            // Removes every cached account, so a later SilentSignInAsync finds none and fails
            // until SignInAsync runs again.
            var accounts = await _publicClientApp.GetAccountsAsync();
            foreach (var account in accounts)
            {
                await _publicClientApp.RemoveAsync(account);
            }
            AuthenticationResult = null;
        }

        public async Task<HttpContent> SendAsync(string Uri, HttpMethod Method, HttpContent Content = null)
        {
            // Refreshes only when the token is within five minutes of expiry.
            await RefreshTokenAsync(true);

            var url = $"{ApiEndpoint}{Uri}";
            // Only the local path is logged. The query string and host are left out of the trace
            // line.
            string msg = $"sending http request: Uri='{new Uri(url).LocalPath}', Method='{Method}'";
            AnotarLogger.Trace(msg);
            var request = new HttpRequestMessage(Method, url);
            if (Content != null) { request.Content = Content; }
            // Without a token, the request goes out with no Authorization header.
            if (!string.IsNullOrEmpty(AuthenticationResult?.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthenticationResult.AccessToken);
            }

            var Response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            // Throws HttpRequestException for a non-success status. On success the caller receives
            // the unread content.
            Response.EnsureSuccessStatusCode();
            return Response.Content;
        }

        #region IDisposable

        // Private Declarations ----------------------------------------------------------------------------------------
        private bool disposedValue;
        // Protected Methods -------------------------------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stops the 30-minute refresh subscription so it no longer calls
                    // RefreshTokenAsync.
                    _timer.Dispose();
                }
                disposedValue = true;
            }
        }
        // Public Methods ----------------------------------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
