// Small local replacement of Uno.Extensions.Hosting.WinUI (not available here): the application
// builder that owns the main window and hands the host on to Microsoft.Extensions.Hosting.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using Uno.Extensions.Hosting;

namespace Uno.Extensions.Hosting
{
    /// <summary>A view whose ContentControl receives the navigated content (the root region).</summary>
    public interface IContentControlProvider
    {
        ContentControl ContentControl { get; }
    }

    public interface IApplicationBuilder
    {
        Microsoft.UI.Xaml.Application App { get; }
        Microsoft.UI.Xaml.Window Window { get; }
        IApplicationBuilder Configure(Func<IHostBuilder, IHostBuilder> configure);
        IHost Build();
    }

    internal sealed class ApplicationBuilder : IApplicationBuilder
    {
        internal const string Key = "Uno.Extensions.ApplicationBuilder";
        private readonly List<Func<IHostBuilder, IHostBuilder>> _configure = new();

        public ApplicationBuilder(Microsoft.UI.Xaml.Application app)
        {
            App = app;
            Window = new Microsoft.UI.Xaml.Window();
            Queue = DispatcherQueue.GetForCurrentThread();
        }

        public Microsoft.UI.Xaml.Application App { get; }
        public Microsoft.UI.Xaml.Window Window { get; }
        internal DispatcherQueue Queue { get; }

        public IApplicationBuilder Configure(Func<IHostBuilder, IHostBuilder> configure)
        {
            _configure.Add(configure);
            return this;
        }

        public IHost Build()
        {
            IHostBuilder hostBuilder = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
                .UseContentRoot(AppContext.BaseDirectory)
                // The app registers many services that are only resolved when first used.
                .UseDefaultServiceProvider(o => { o.ValidateScopes = false; o.ValidateOnBuild = false; });
            hostBuilder.Properties[Key] = this;
            hostBuilder.ConfigureServices(s => s.AddSingleton<IDispatcher>(new Dispatcher(Window)));
            foreach (var configure in _configure)
            {
                hostBuilder = configure(hostBuilder) ?? hostBuilder;
            }
            return hostBuilder.Build();
        }
    }
}

namespace Microsoft.UI.Xaml
{
    public static class ApplicationBuilderExtensions
    {
        /// <summary>Creates the builder (and the main window) for this application.</summary>
        public static IApplicationBuilder CreateBuilder(this Application app, LaunchActivatedEventArgs args) => new ApplicationBuilder(app);
    }
}
