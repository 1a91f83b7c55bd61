using System.Reactive.Concurrency;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.UI.Xaml;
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
            // Uno's X11 host only logs what a callback of its dispatcher throws (an async void continuation,
            // an input handler, ReactiveUI's rethrow of a command's error), where WinUI raises
            // Application.UnhandledException: its log hands them on to that event.
            global::Uno.Extensions.LogExtensionPoint.AmbientLoggerFactory = new DispatcherExceptionLog();
            global::Uno.UI.Adapter.Microsoft.Extensions.Logging.LoggingAdapter.Initialize();
            UnoPlatformHostBuilder.Create().App(() =>
            {
                // ReactiveUI's WinUI platform package is not served here: its main thread is the UI thread.
                RxApp.MainThreadScheduler = new SynchronizationContextScheduler(SynchronizationContext.Current!);
                return new App();
            }).UseX11(x => x.ForceRenderingBackend(X11RenderingBackend.Software)).Build().Run();
        }

        /// <summary>
        /// Uno's loggers: the exception of the dispatcher's error log raises Application.UnhandledException
        /// (through the method Uno raises it with itself, for an exception of a Loaded handler); nothing is written.
        /// </summary>
        private sealed class DispatcherExceptionLog(string category = "") : ILoggerFactory, ILogger
        {
            private static readonly MethodInfo RaiseUnhandledException = typeof(Application).GetMethod("RaiseRecoverableUnhandledException", BindingFlags.Instance | BindingFlags.NonPublic)!;

            private bool Raises(LogLevel logLevel) => category == "Uno.UI.Dispatching.NativeDispatcher" && logLevel >= LogLevel.Error;

            public ILogger CreateLogger(string categoryName) => new DispatcherExceptionLog(categoryName);
            public void AddProvider(ILoggerProvider provider) { }
            public void Dispose() { }
            public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

            // Uno takes a logger's level from the first level it is enabled for; None turns the others off.
            public bool IsEnabled(LogLevel logLevel) => logLevel == LogLevel.None || Raises(logLevel);

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            {
                if (Raises(logLevel) && exception != null)
                    RaiseUnhandledException.Invoke(Application.Current, [exception]);
            }
        }
    }
}
