/*
 * Root shell control for the app host. It hands out its Splash element as the content control for
 * IContentControlProvider.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Views
{
	public sealed partial class Shell : UserControl, global::Uno.Extensions.Hosting.IContentControlProvider
	{
		public Shell()
		{
			this.InitializeComponent();
		}

		public ContentControl ContentControl => Splash;
	}
}
