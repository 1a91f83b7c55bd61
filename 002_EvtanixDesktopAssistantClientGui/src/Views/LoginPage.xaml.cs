/*
 * Drives a WebView2 login page from LoginViewModel.Uri. A 100 ms timer, running only between
 * Loaded and Unloaded, polls the view model and points the WebView at any non-empty Uri. When
 * navigation to that exact Uri starts, the Uri is cleared so polling stops re-navigating. Every
 * navigation start is passed on to the view model.
 */
using System;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
    public sealed partial class LoginPage : Page
    {
        private DispatcherTimer? _dispatcherTimer;
        public LoginPage()
        {
            InitializeComponent();

            this._dispatcherTimer = new ();
            _dispatcherTimer.Tick += this.DispatcherTimer_Tick;
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(100);
        }

        private void DispatcherTimer_Tick(object? sender, object e)
        {
            var vm = DataContext as LoginViewModel;
            if (vm == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(vm.Uri))
            {
                // new Uri throws for a relative or malformed string. Source is reassigned on every
                // tick until NavigationStarting clears vm.Uri.
                WebView.Source = new Uri(vm.Uri);
            }
        }

        private void WebView2_NavigationStarting(WebView2 sender, CoreWebView2NavigationStartingEventArgs args)
        {
            var vm = DataContext as LoginViewModel;
            if (vm == null)
            {
                return;
            }

            // Once navigation starts, we can reset the uri to avoid re running this   
            if (args.Uri == vm.Uri)
            {
                // Only an exact string match clears it. Navigation to any other address leaves
                // vm.Uri set, and the timer keeps reassigning Source.
                vm.Uri = null;
            }
            (DataContext as LoginViewModel)?.OnWebViewNavigationStarting(args.Uri);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The constructor always creates the timer, so the null-forgiving access holds.
            // Stopping on Unloaded keeps ticks from running while the page is out of the visual
            // tree.
            _dispatcherTimer!.Start();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            _dispatcherTimer!.Stop();
        }
    }

}
