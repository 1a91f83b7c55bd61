/*
 * Modal dialog that shows a fatal error message. Confirming it with the primary button shuts the
 * whole application down.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class FatalErrorDialog : ContentDialog
{
    public FatalErrorDialog(String Message)
    {
        InitializeComponent();
        // The parameter hides the XAML element of the same name, so this.Message is needed to
        // reach the element.
        this.Message.Text = Message;
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // This exits the whole application, not just the dialog.
        App.Current.Exit();
    }
}
