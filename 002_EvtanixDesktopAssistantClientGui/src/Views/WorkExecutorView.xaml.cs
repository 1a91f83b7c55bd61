/*
 * Code-behind for a user control whose only logic is loading its XAML in the constructor.
 */
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
    public sealed partial class WorkExecutorView : UserControl
    {
        public WorkExecutorView()
        {
            InitializeComponent();
        }

    }
}
