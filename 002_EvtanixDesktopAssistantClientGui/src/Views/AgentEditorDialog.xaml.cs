/*
 * Code-behind of a ContentDialog; InitializeComponent builds its content from the XAML markup.
 */
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class AgentEditorDialog : ContentDialog
{
    public AgentEditorDialog()
    {
        InitializeComponent();
    }
}
