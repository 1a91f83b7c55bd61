/*
 * Code-behind for a content dialog whose only logic is loading its XAML in the constructor.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
    public sealed partial class UserEditorDialog : ContentDialog
    {
        public UserEditorDialog()
        {
            InitializeComponent();
        }
    }
}
