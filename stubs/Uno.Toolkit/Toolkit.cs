// Small local replacement of Uno.Toolkit.WinUI (not available here): ExtendedSplashScreen as a
// plain ContentControl (navigation puts the app's content into it), and ToolkitResources as an
// empty resource dictionary for App.xaml.
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Uno.Toolkit.UI
{
    public class ExtendedSplashScreen : ContentControl
    {
        public ExtendedSplashScreen()
        {
            DefaultStyleKey = typeof(ContentControl);
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
        }
    }

    public class ToolkitResources : ResourceDictionary
    {
    }
}
