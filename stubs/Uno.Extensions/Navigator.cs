// Small local replacement of Uno.Extensions.Navigation.WinUI (not available here): resolves
// routes to regions, pages and dialogs, and creates view models from the DI container.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Uno.Extensions.Hosting;
using Uno.Extensions.Navigation.Regions;

namespace Uno.Extensions.Navigation
{
    internal sealed class NavigationService
    {
        private static readonly SemaphoreSlim DialogGate = new(1, 1);

        public NavigationService(IServiceProvider services, Registry registry, Window window, DispatcherQueue queue)
        {
            Services = services;
            Registry = registry;
            Window = window;
            Queue = queue;
        }

        public IServiceProvider Services { get; }
        public Registry Registry { get; }
        public Window Window { get; }
        public DispatcherQueue Queue { get; }
        public FrameRegion Root { get; private set; }

        public Navigator AttachShell(FrameworkElement shell)
        {
            var host = (shell as IContentControlProvider)?.ContentControl ?? shell as ContentControl
                ?? throw new InvalidOperationException("The shell must be a ContentControl or an IContentControlProvider.");
            Root = FrameRegion.For(this, host, "");
            var route = Registry.Root;
            var navigator = new Navigator(this, Root, shell, route);
            if (CreateViewModel(route?.View, navigator, null) is { } vm) shell.DataContext = vm;
            ShowDefaults(shell, route);
            return navigator;
        }

        /// <summary>Gives a view its navigator and view model (the data itself when it is one).</summary>
        public void Attach(FrameworkElement view, FrameRegion region, Entry entry)
        {
            var navigator = new Navigator(this, region, view, entry.Route);
            if (CreateViewModel(entry.Map, navigator, entry.Data) is { } vm) view.DataContext = vm;
            ShowDefaults(view, entry.Route);
        }

        /// <summary>Nested routes marked IsDefault that have a view are shown once the view is loaded.</summary>
        private void ShowDefaults(FrameworkElement view, RouteMap route)
        {
            foreach (var nested in route?.Nested ?? [])
            {
                if (!nested.IsDefault || nested.View?.View is null) continue;
                Queue.TryEnqueue(async () =>
                {
                    var element = await FindRegionAsync(view, nested.Path) ?? await FindRegionAsync(view, null);
                    if (element is not null) await FrameRegion.For(this, element, nested.Path).ShowAsync(new Entry(nested, nested.View, null));
                });
            }
        }

        public object CreateViewModel(ViewMap map, INavigator navigator, object data)
        {
            if (map?.ViewModel is not { } type) return null;
            if (data is not null && type.IsInstanceOfType(data)) return data;
            var scope = Services.CreateScope();
            scope.ServiceProvider.GetRequiredService<NavigatorHolder>().Navigator = navigator;
            bool takesData = data is not null && type.GetConstructors()
                .Any(c => c.GetParameters().Any(p => p.ParameterType.IsInstanceOfType(data)));
            var viewModel = ActivatorUtilities.CreateInstance(scope.ServiceProvider, type, takesData ? [data] : []);
            _created.AddOrUpdate(viewModel, this);
            return viewModel;
        }

        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, object> _created = new();

        /// <summary>A view model this service created (not one handed in as data) ends with its view.</summary>
        public void Left(FrameworkElement view)
        {
            if (view?.DataContext is IDisposable viewModel && _created.TryGetValue(viewModel, out _)) viewModel.Dispose();
        }

        /// <summary>Finds a region element under view, waiting for the view to load (and its content to appear).</summary>
        public async Task<FrameworkElement> FindRegionAsync(FrameworkElement view, string name)
        {
            if (!view.IsLoaded)
            {
                var loaded = new TaskCompletionSource();
                RoutedEventHandler handler = (_, _) => loaded.TrySetResult();
                view.Loaded += handler;
                if (!view.IsLoaded) await Task.WhenAny(loaded.Task, Task.Delay(5000));
                view.Loaded -= handler;
            }
            for (int attempt = 0; attempt < 10; attempt++)
            {
                if (UI.Region.Find(view, name) is { } found) return found;
                await Task.Delay(50);
            }
            return null;
        }

        public static bool IsDialog(string qualifier, ViewMap map)
            => qualifier?.StartsWith(Qualifiers.Dialog) == true || typeof(ContentDialog).IsAssignableFrom(map?.View);

        /// <summary>
        /// Shows the view as a ContentDialog (the view itself when it is one) with its view model as
        /// DataContext. The result is what the view model passes to NavigateBackWithResultAsync,
        /// or None when the dialog is closed otherwise. Dialogs are shown one at a time.
        /// </summary>
        public NavigationResponse ShowDialog(RouteMap route, ViewMap map, object data)
        {
            var view = (FrameworkElement)Activator.CreateInstance(map.View);
            var dialog = view as ContentDialog ?? new ContentDialog { Content = view, CloseButtonText = "Close" };
            var navigator = new Navigator(this, null, view, route) { Dialog = dialog };
            if (CreateViewModel(map, navigator, data) is { } vm) view.DataContext = vm;
            _ = RunDialogAsync(dialog, navigator.DialogResult);
            return new NavigationResponse(route?.Path ?? map.View.Name, true, navigator) { UntypedResult = navigator.DialogResult.Task };
        }

        public async Task RunDialogAsync(ContentDialog dialog, TaskCompletionSource<Option<object>> result)
        {
            await DialogGate.WaitAsync();
            try
            {
                dialog.XamlRoot = Window.Content?.XamlRoot;
                if (!result.Task.IsCompleted) await dialog.ShowAsync();
            }
            finally
            {
                DialogGate.Release();
            }
            // Lets a command started by a dialog button hand its result back first.
            await Task.Yield();
            result.TrySetResult(Option.None<object>());
        }
    }

    internal sealed class Navigator : INavigator
    {
        private readonly NavigationService _service;

        public Navigator(NavigationService service, FrameRegion region, FrameworkElement view, RouteMap route)
        {
            _service = service;
            Region = region;
            View = view;
            RouteMap = route;
        }

        public NavigationService Service => _service;
        public FrameRegion Region { get; }
        public FrameworkElement View { get; }
        public RouteMap RouteMap { get; }
        public ContentDialog Dialog { get; init; }
        public TaskCompletionSource<Option<object>> DialogResult { get; } = new();
        public string Route => RouteMap?.Path;

        /// <summary>Queued on the UI thread even from it, after the work already queued there (a navigation is never inline).</summary>
        public Task<NavigationResponse> NavigateAsync(NavigationRequest request)
            => _service.Queue.EnqueueAsync(() => NavigateCoreAsync(request));

        private async Task<NavigationResponse> NavigateCoreAsync(NavigationRequest request)
        {
            if (request.Back) return await BackAsync(request.Data);
            if (request.ViewModel is not null)
            {
                var map = _service.Registry.FindByViewModel(request.ViewModel)
                    ?? throw new InvalidOperationException($"No view is registered for {request.ViewModel.Name}.");
                var route = _service.Registry.FindByView(map);
                if (NavigationService.IsDialog(request.Qualifier, map)) return _service.ShowDialog(route, map, request.Data);
                var region = Region ?? _service.Root;
                await region.ShowAsync(new Entry(route, map, request.Data));
                return new NavigationResponse(route?.Path, true, this);
            }
            return await RouteAsync(request);
        }

        private async Task<NavigationResponse> BackAsync(object data)
        {
            if (Dialog is not null)
            {
                DialogResult.TrySetResult(data is null ? Option.None<object>() : Option.Some(data));
                Dialog.Hide();
                return new NavigationResponse(Route, true, this);
            }
            bool done = await (Region ?? _service.Root).GoBackAsync();
            return new NavigationResponse(Route, done, this);
        }

        /// <summary>
        /// "Login/Chat": each segment naming a route with a view is shown in the current region (the
        /// navigator's own, or the root for dialogs), the earlier ones only put beneath the last in
        /// the back stack. "./MainFrame/ChatRoom": a leading "./", or a segment naming a route
        /// without a view, moves into the region of that name inside the current view.
        /// A leading "!" shows the route as a dialog.
        /// </summary>
        private async Task<NavigationResponse> RouteAsync(NavigationRequest request)
        {
            string path = request.Route ?? "";
            bool dialog = path.StartsWith(Qualifiers.Dialog) || request.Qualifier?.StartsWith(Qualifiers.Dialog) == true;
            path = path.TrimStart('!');
            bool nested = path.StartsWith(Qualifiers.Nested) || request.Qualifier == Qualifiers.Nested;
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Where(s => s != ".").ToArray();
            FrameRegion region = nested ? null : Region ?? _service.Root;
            FrameworkElement scope = View ?? _service.Root.View;
            var pending = new List<Entry>();
            for (int i = 0; i < segments.Length; i++)
            {
                var route = _service.Registry.FindByPath(segments[i]);
                bool last = i == segments.Length - 1;
                if (route?.View?.View is null)
                {
                    // A region name.
                    var element = await _service.FindRegionAsync(scope, segments[i]);
                    if (element is null) return new NavigationResponse(request.Route, false, this);
                    region = FrameRegion.For(_service, element, segments[i]);
                    continue;
                }
                var entry = new Entry(route, route.View, last ? request.Data : null);
                if (dialog || NavigationService.IsDialog(null, route.View)) return _service.ShowDialog(route, route.View, entry.Data);
                if (region is null)
                {
                    var element = await _service.FindRegionAsync(scope, null);
                    region = element is null ? Region ?? _service.Root : FrameRegion.For(_service, element, UI.Region.RegionName(element));
                }
                var next = last ? null : _service.Registry.FindByPath(segments[i + 1]);
                if (next?.View?.View is not null && typeof(Page).IsAssignableFrom(route.View.View))
                {
                    pending.Add(entry);
                    continue;
                }
                scope = await region.ShowAsync(entry, pending);
                pending.Clear();
                region = null;
            }
            return new NavigationResponse(request.Route, true, this);
        }
    }

    internal static class QueueExtensions
    {
        public static Task<T> EnqueueAsync<T>(this DispatcherQueue queue, Func<Task<T>> action)
        {
            var tcs = new TaskCompletionSource<T>();
            queue.TryEnqueue(async () =>
            {
                try { tcs.SetResult(await action()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }
    }
}
