/*
 * Code-behind for a subscription dialog whose button opens the customer's subscription URL, taken
 * from SubscribeViewModel, in the system's default browser.
 */
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using System;
using Windows.System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
    public sealed partial class SubscribeDialog : ContentDialog
    {
        public SubscribeDialog()
        {
            InitializeComponent();
        }

        private void SubscribeButton_Click(object sender, RoutedEventArgs e)
        {
            // Launch the subscription URL in the default web browser.
            var vm = DataContext as SubscribeViewModel;

            string url = vm!.CustomerSubscription!.CreateSubscriptionUrl!;
            // The launch task is discarded, so its result and any failure go unobserved. A null
            // view model, subscription or URL makes the line above throw.
            _ = Launcher.LaunchUriAsync(new System.Uri(url));
        }
    }
}
