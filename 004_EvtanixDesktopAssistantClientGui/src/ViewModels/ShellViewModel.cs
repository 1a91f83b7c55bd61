/*
 * Runs when the shell is created. It pushes the signed-in user id and the subscription feature
 * level into the RealmWrapper whenever either changes. It then tries a silent sign-in through the
 * dispatcher and routes to the chat page when that succeeds, or to the login page when it fails.
 * Neither subscription is stored, so nothing here ever releases them.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MongoDB.Bson;
using Uno.Extensions;
using Uno.Extensions.Navigation;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using ReactiveUI;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public class ShellViewModel
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ShellViewModel");

    private readonly INavigator _navigator;
    private readonly IUserAuthentication _userAuthentication;
    private readonly RealmWrapper _realmWrapper;

    public ShellViewModel(
        IDispatcher Dispatcher,
        INavigator navigator,
        IUserAuthentication UserAuthentication,
        ICustomerSubscription CustomerSubscription,
        RealmWrapper RealmWrapper)
    {
        _navigator = navigator;
        _userAuthentication = UserAuthentication;
        _realmWrapper = RealmWrapper;

        _userAuthentication
            .WhenAnyValue(x => x.UserId)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(id =>
            {
                AnotarLogger.Info($"user id changed: {{0}}", id);
                // A null or empty id clears the realm user. Any other value is parsed as a Guid
                // and converted with ToObjectId, and a string that is not a Guid makes the Guid
                // constructor throw a FormatException.
                _realmWrapper.UserId = string.IsNullOrEmpty(id) ? null : new Guid(id).ToObjectId();
            });

        CustomerSubscription
            .WhenAnyValue(x => x.FeatureLevel)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(level =>
            {
                AnotarLogger.Info($"feature level changed: {{0}}", level);
                _realmWrapper.FeatureLevel = level;
            }
            );

        // A constructor cannot await, so Start is handed to the dispatcher and its task is not
        // awaited here.
        Dispatcher.ExecuteAsync(async () =>
        {
            await Start();
        });
    }

    public async Task Start()
    {
        var isAuthenticated = await _userAuthentication.SilentSignInAsync();
        if (isAuthenticated)
        {
            AnotarLogger.Info($"navigating to chat page");
            // Uses the route "Login/Chat", while the failed case uses "Login" alone.
            await _navigator.NavigateRouteAsync(this, "Login/Chat");
        }
        else
        {
            AnotarLogger.Info($"navigating to login page");
            await _navigator.NavigateRouteAsync(this, "Login");
        }
    }
}
