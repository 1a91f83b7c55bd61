/*
 * Dialog for editing an external model provider. Its layout and bindings are defined in XAML, and
 * this code-behind only calls InitializeComponent to build them.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml.Shapes;
using Evtanix.DesktopAssistant.Bond;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ExternalModelProviderEditorDialog : ContentDialog
{
    public ExternalModelProviderEditorDialog()
    {
        InitializeComponent();
    }
}
