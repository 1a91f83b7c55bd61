/*
 * Backs the subscribe prompt. SubscribedCommand refreshes the user quota, then reads the customer
 * subscription flag. If the flag is true, it navigates back with the result true. Otherwise it
 * shows a status message for five seconds.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core.Data;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class SubscribeViewModel : ViewModelBase
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.SubscribeViewModel");

    private readonly INavigator _navigator;

    public ICustomerSubscription CustomerSubscription { get; }
    public IUserQuota UserQuota { get; }

    [Reactive]
    public partial string Status { get; private set; }

    public SubscribeViewModel(
        INavigator Navigator,
        ICustomerSubscription CustomerSubscription,
        IUserQuota UserQuota)
    {
        // Starts empty rather than null, so a bound text shows nothing before the first check.
        Status = string.Empty;
        _navigator = Navigator;
        this.CustomerSubscription = CustomerSubscription;
        this.UserQuota = UserQuota;
        SubscribedCommand = ReactiveCommand.CreateFromTask(SubscribedAsync);
    }

    public ReactiveCommand<Unit, Unit> SubscribedCommand { get; }

    public async Task SubscribedAsync()
    {
        AnotarLogger.Info("user clicked on 'Subscribed'");
        Status = "Checking subscription...";

        // Try to update customer subscription
        await UserQuota.RefreshQuotaAsync();

        // Navigate
        if (CustomerSubscription.IsSubscribed == true)
        {
            await _navigator.NavigateBackWithResultAsync(this, data: true);
        }
        else
        {
            Status = "You are not yet subscribed";
            // While this delay runs, the ReactiveCommand is still executing, and its CanExecute
            // stays false. A second click cannot start during the five seconds.
            await Task.Delay(TimeSpan.FromSeconds(5));
            Status = "";
        }
    }
}
