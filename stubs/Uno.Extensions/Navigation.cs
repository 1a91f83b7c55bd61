// Small local replacement of Uno.Extensions.Navigation (not available here): the public types
// and the INavigator extension calls the app uses.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Xaml;
using Uno.Extensions.Hosting;

namespace Uno.Extensions.Navigation
{
    public static class Qualifiers
    {
        public const string None = "";
        public const string Dialog = "!";
        public const string NavigateBack = "-";
        public const string Nested = "./";
    }

    public record ViewMap(Type View = null, Type ViewModel = null, Type Data = null);
    public record ViewMap<TView, TViewModel>() : ViewMap(typeof(TView), typeof(TViewModel));
    public record DataViewMap<TView, TViewModel, TData>() : ViewMap(typeof(TView), typeof(TViewModel), typeof(TData));

    /// <summary>
    /// DependsOn is stored but no code here reads it, so navigating to a route shows only that
    /// route, unlike Uno.Extensions, which first navigates to the route it depends on.
    /// </summary>
    public record RouteMap(string Path, ViewMap View = null, bool IsDefault = false, string DependsOn = "", RouteMap[] Nested = null);

    public interface IViewRegistry
    {
        void Register(params ViewMap[] views);
        ViewMap FindByViewModel<TViewModel>();
    }

    public interface IRouteRegistry
    {
        void Register(params RouteMap[] routes);
    }

    public partial record DialogAction(string Label = null, Action Action = null, object Id = null);

    /// <summary>What a navigation asks for: a route, or a view model (Route null), or going back.</summary>
    public record NavigationRequest(object Sender, string Route = null, string Qualifier = "", object Data = null, Type ViewModel = null, bool Back = false);

    public record NavigationResponse(string Route = null, bool Success = true, INavigator Navigator = null)
    {
        /// <summary>The result a dialog or view gives back when it is closed (None when closed without one).</summary>
        public Task<Option<object>> UntypedResult { get; init; }
    }

    public record NavigationResultResponse<TResult>(string Route = null, bool Success = true, INavigator Navigator = null, Task<Option<TResult>> Result = null)
        : NavigationResponse(Route, Success, Navigator);

    public interface INavigator
    {
        /// <summary>The route of the view this navigator belongs to.</summary>
        string Route { get; }
        Task<NavigationResponse> NavigateAsync(NavigationRequest request);
    }

    public static class NavigatorExtensions
    {
        public static Task<NavigationResponse> NavigateRouteAsync(this INavigator navigator, object sender, string route, string qualifier = Qualifiers.None, object data = null)
            => navigator.NavigateAsync(new NavigationRequest(sender, route, qualifier, data));

        public static Task<NavigationResponse> NavigateViewModelAsync<TViewModel>(this INavigator navigator, object sender, string qualifier = Qualifiers.None, object data = null)
            => navigator.NavigateAsync(new NavigationRequest(sender, null, qualifier, data, typeof(TViewModel)));

        public static async Task<NavigationResultResponse<TResult>> NavigateViewModelForResultAsync<TViewModel, TResult>(this INavigator navigator, object sender, string qualifier = Qualifiers.None, object data = null)
        {
            var response = await navigator.NavigateAsync(new NavigationRequest(sender, null, qualifier, data, typeof(TViewModel)));
            return new NavigationResultResponse<TResult>(response.Route, response.Success, response.Navigator, Typed<TResult>(response.UntypedResult));
        }

        public static async Task<Option<TResult>> AsResult<TResult>(this Task<NavigationResultResponse<TResult>> response)
        {
            var r = await response;
            return r?.Result is null ? Option.None<TResult>() : await r.Result;
        }

        public static Task<NavigationResponse> NavigateBackAsync(this INavigator navigator, object sender, string qualifier = Qualifiers.None)
            => navigator.NavigateAsync(new NavigationRequest(sender, null, qualifier, null, null, Back: true));

        public static Task<NavigationResponse> NavigateBackWithResultAsync<TResult>(this INavigator navigator, object sender, TResult data)
            => navigator.NavigateAsync(new NavigationRequest(sender, null, Qualifiers.None, data, null, Back: true));

        public static Task<NavigationResponse> NavigateBackWithResultAsync(this INavigator navigator, object sender, string qualifier = Qualifiers.None, object data = null)
            => navigator.NavigateAsync(new NavigationRequest(sender, null, qualifier, data, null, Back: true));

        /// <summary>
        /// Shows a dialog with one button per action; the chosen action runs and its Id (or,
        /// without one, its Label) is returned. Closing the dialog otherwise returns default.
        /// </summary>
        public static Task<TResult> ShowMessageDialogAsync<TResult>(this INavigator navigator, object sender, string route = null, string title = null, string content = null,
            bool? delayUserInput = null, int? defaultButtonIndex = null, int? cancelButtonIndex = null, DialogAction[] actions = null, CancellationToken? cancellation = null)
            => MessageDialog.ShowAsync<TResult>(navigator, title, content, actions ?? [new DialogAction("Close")], cancelButtonIndex);

        private static async Task<Option<TResult>> Typed<TResult>(Task<Option<object>> result)
        {
            if (result is null) return Option.None<TResult>();
            return (await result).IsSome(out var value) && value is TResult typed ? Option.Some(typed) : Option.None<TResult>();
        }
    }

    public static class NavigationHostBuilderExtensions
    {
        /// <summary>
        /// Registers the routes and views, the navigator (scoped: each view model's scope gets the
        /// navigator of its view) and every mapped view model as a transient service.
        /// </summary>
        public static IHostBuilder UseNavigation(this IHostBuilder hostBuilder, Action<IViewRegistry, IRouteRegistry> viewRouteBuilder = null)
        {
            var registry = new Registry();
            viewRouteBuilder?.Invoke(registry, registry);
            return hostBuilder.ConfigureServices((context, services) =>
            {
                var app = (ApplicationBuilder)context.Properties[ApplicationBuilder.Key];
                services.AddSingleton(registry);
                services.AddSingleton<IViewRegistry>(registry);
                services.AddSingleton<IRouteRegistry>(registry);
                services.AddSingleton(sp => new NavigationService(sp, registry, app.Window, app.Queue));
                services.AddScoped<NavigatorHolder>();
                services.AddScoped<INavigator>(sp => sp.GetRequiredService<NavigatorHolder>().Navigator);
                foreach (var vm in registry.Views.Select(v => v.ViewModel).Where(t => t is not null).Distinct())
                {
                    if (!services.Any(d => d.ServiceType == vm)) services.AddTransient(vm);
                }
            });
        }

        /// <summary>
        /// Builds and starts the host, shows TShell in the window, attaches the root route's
        /// view model to it, and makes its content control (IContentControlProvider) the root region.
        /// </summary>
        public static async Task<IHost> NavigateAsync<TShell>(this IApplicationBuilder builder, Func<IServiceProvider, INavigator, Task> initialNavigate = null)
            where TShell : FrameworkElement, new()
        {
            var host = builder.Build();
            await host.StartAsync();
            // Stopping the host (Ctrl+C, SIGTERM) ends the app, as it would end a console host.
            host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping
                .Register(() => ((ApplicationBuilder)builder).Queue.TryEnqueue(() => builder.App.Exit()));
            var shell = new TShell();
            builder.Window.Content = shell;
            builder.Window.Activate();
            var service = host.Services.GetRequiredService<NavigationService>();
            var navigator = service.AttachShell(shell);
            if (initialNavigate is not null) await initialNavigate(host.Services, navigator);
            return host;
        }
    }

    internal sealed class NavigatorHolder
    {
        public INavigator Navigator { get; set; }
    }

    internal sealed class Registry : IViewRegistry, IRouteRegistry
    {
        public List<ViewMap> Views { get; } = new();
        public List<RouteMap> Routes { get; } = new();

        public void Register(params ViewMap[] views) => Views.AddRange(views);
        public void Register(params RouteMap[] routes) => Routes.AddRange(routes);
        public ViewMap FindByViewModel<TViewModel>() => FindByViewModel(typeof(TViewModel));
        public ViewMap FindByViewModel(Type viewModel) => Views.FirstOrDefault(v => v.ViewModel == viewModel);

        public IEnumerable<RouteMap> All => Flatten(Routes);
        private static IEnumerable<RouteMap> Flatten(IEnumerable<RouteMap> routes)
            => routes.SelectMany(r => new[] { r }.Concat(Flatten(r.Nested ?? [])));

        public RouteMap FindByPath(string path) => All.FirstOrDefault(r => string.Equals(r.Path, path, StringComparison.OrdinalIgnoreCase));
        public RouteMap FindByView(ViewMap view) => All.FirstOrDefault(r => r.View == view)
            ?? All.FirstOrDefault(r => r.View is not null && r.View.ViewModel == view.ViewModel);
        public RouteMap Root => Routes.FirstOrDefault(r => string.IsNullOrEmpty(r.Path)) ?? Routes.FirstOrDefault();
    }
}
