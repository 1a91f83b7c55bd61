using System.Reactive.Concurrency;
using ReactiveUI;
using Uno.UI.Hosting;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Evtanix.Stubs.WebViewEngine.StandInWebViewEngine.Register();
            UnoPlatformHostBuilder.Create().App(() =>
            {
                // ReactiveUI's WinUI platform package is not served here: its main thread is the UI thread.
                RxApp.MainThreadScheduler = new SynchronizationContextScheduler(SynchronizationContext.Current!);
                return new App();
            }).UseX11(x => x.ForceRenderingBackend(X11RenderingBackend.Software)).Build().Run();
        }
    }
}
