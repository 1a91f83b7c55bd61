/*
 * Dialog for editing an external model. Its content and bindings come entirely from XAML, and the
 * constructor only builds the component tree.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views;

public sealed partial class ExternalModelEditorDialog : ContentDialog
{
    public ExternalModelEditorDialog()
    {
        InitializeComponent();
    }
}
