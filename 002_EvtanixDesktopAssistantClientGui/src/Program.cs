using Uno.UI.Hosting;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            UnoPlatformHostBuilder.Create().App(() => new App()).UseX11(x => x.ForceRenderingBackend(X11RenderingBackend.Software)).Build().Run();
        }
    }
}
