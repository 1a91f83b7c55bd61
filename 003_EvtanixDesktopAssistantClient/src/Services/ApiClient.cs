/*
 * Keeps the signed-in user's quota, subscription state and feature level in step with the server
 * as reactive properties. Every change of the authentication flag runs Refresh on the main-thread
 * scheduler. Refresh fetches the user through GetUserAsync and either copies its values or resets
 * to the signed-out state. UpdateQuota applies quota values pushed from elsewhere and, unless the
 * user is subscribed, starts another refresh. The billing provider found during Refresh decides
 * which management link ManageSubscriptionUrl returns.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Evtanix.DesktopAssistant.Client.Services;

public partial class ApiClient : ReactiveObject, IUserQuota, ICustomerSubscription
{
    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.ApiClient");

    private readonly IApiEndpoint _apiEndpoint;
    private readonly IUserAuthentication _userAuthentication;
    private readonly IInfoDisplay _infoDisplay;

    [Reactive]
    public partial Quota Quota { get; private set; }

    [Reactive]
    public partial bool? IsSubscribed { get; private set; }

    [Reactive]
    public partial int FeatureLevel { get; private set; }

    private BillingProvider _subscriptionProvider;

    private enum BillingProvider { None, Stripe, LemonSqueezy }

    private async void OnAuthenticationChanged(bool _)
    {
        await this.Refresh();
    }

    public ApiClient(IApiEndpoint ApiEndpoint, IUserAuthentication UserAuthentication, IInfoDisplay InfoDisplay = null)
    {
        // The one Quota instance is kept for the object's life; Refresh and UpdateQuota change its
        // Max and Used in place instead of replacing it, so anyone holding the reference sees the
        // new values.
        Quota = new Quota();

        var logMessage = "initializing API client"; AnotarLogger.Info(logMessage);
        _apiEndpoint = ApiEndpoint;
        _userAuthentication = UserAuthentication;
        _infoDisplay = InfoDisplay;

        // WhenAnyValue also emits the current value on subscription, so a refresh runs right after
        // construction as well as on every later change.
        _userAuthentication.WhenAnyValue(x => x.IsAuthenticated)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(async _ => await Refresh());
    }

    private async Task<User> GetUserAsync()
    {
        // Signed-out users get null without any request, which Refresh treats as having no
        // account.
        if (!_userAuthentication.IsAuthenticated)
        {
            return null;
        }

        var logMessage = "getting account info from the server"; AnotarLogger.Debug(logMessage);

        HttpContent content;
        try
        {
            content = await _apiEndpoint.SendAsync(_userAuthentication.UserId + "/GetUser", HttpMethod.Get, null);
        }
        catch(Exception ex)
        {
            // Network failures are shown on the optional display when one was given, logged, and
            // turned into null instead of being thrown.
            _infoDisplay?.DisplayInformation("Failed to get account information from the server.", "Network error:");
            logMessage = "failed to get account info from the server"; AnotarLogger.ErrorException(logMessage, ex);
            return null;
        }

        if (content == null)
        {
            return null;
        }

        var json = await content.ReadAsStringAsync();
        return JsonHelper.Deserialize<User>(json);
    }

    private async Task Refresh()
    {
        var user = await GetUserAsync();
        if (user == null)
        {
            // A null IsSubscribed means no account information, as opposed to false for an account
            // without an active subscription.
            Quota.Max = 0;
            Quota.Used = 0;
            IsSubscribed = null;
            _subscriptionProvider = BillingProvider.None;
        }
        else
        {
            // Missing quota or subscription data falls back to zero and to not subscribed.
            Quota.Max = user.Quota?.Max ?? 0;
            Quota.Used = user.Quota?.Used ?? 0;
            IsSubscribed = user.Subscription?.IsActive ?? false;
            FeatureLevel = user.Subscription?.FeatureLevel ?? 0;
            _subscriptionProvider = ResolveSubscriptionProvider(user);
            var logMessage = $"account info: IsSubscribed={IsSubscribed}, Quota.UsedPercentage='{(int)this.Quota.UsedPercentage}%', Quota.Max={Quota.Max}, Quota.Used={Quota.Used}"; AnotarLogger.Info(logMessage);
        }
    }

    public async Task<Quota> RefreshQuotaAsync()
    {
        await Refresh();
        return Quota;
    }

    public void UpdateQuota(Quota Value)
    {
        // This method should be called when receiving an interaction result, which may have been send outside the UI thread
        RxApp.MainThreadScheduler.Schedule(() =>
        {
            Quota.Max = Value.Max;
            Quota.Used = Value.Used;

            // The check is != true, so both false and null (an unknown state) lead to a refresh.
            if (IsSubscribed != true)
            {
                // Trigger an account update because the quota likely changed and the user is not subscribed.
                // This is required because the user might not have been synced with the database for a while.
                #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                Refresh();
            }
        });
    }

    public string CreateSubscriptionUrl => AppendQueryString(
        "https://www.vendor.example/subscribe/brainsoup",
        ("client_reference_id", _userAuthentication.UserId),
        ("prefilled_email", _userAuthentication.Email));

    /// <summary>
    /// Only the provider named in the first arm gets a link with a prefilled email; every other
    /// value, including None, falls to the default page.
    /// </summary>
    public string ManageSubscriptionUrl => _subscriptionProvider switch
    {
        BillingProvider.Stripe => AppendQueryString(
            "https://billing.stripe.com/p/login/PORTAL_ID_PLACEHOLDER",
            ("prefilled_email", _userAuthentication.Email)),
        _ => "https://ls.vendor.example/billing",
    };

    private static string AppendQueryString(string Url, params (string Name, string Value)[] Parameters)
    {
        // Each value is escaped and null becomes empty, so ("a", "x y") gives "a=x%20y", with
        // pairs joined by &.
        var query = string.Join("&", Parameters.Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value ?? string.Empty)}"));
        // Uses & when the URL already carries a query, and otherwise starts one with ?.
        var separator = Url.Contains("?") ? "&" : "?";
        return Url + separator + query;
    }

    private static BillingProvider ResolveSubscriptionProvider(User User)
    {
        // When both billing ids are present, the first check wins.
        if (User.LemonSqueezyId != null) return BillingProvider.LemonSqueezy;
        if (User.StripeId != null) return BillingProvider.Stripe;
        return BillingProvider.None;
    }
}
