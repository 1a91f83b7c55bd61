// Small local replacement of Uno.Extensions.Navigation.UI / .Regions (not available here): the
// Region attached properties that mark navigation regions in XAML, and the Frame-based regions.
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Uno.Extensions.Navigation.Regions;

namespace Uno.Extensions.Navigation.Regions
{
    /// <summary>A place views are navigated into: a Frame, or a ContentControl/Panel that hosts one.</summary>
    public interface IRegion
    {
        string Name { get; }
        FrameworkElement View { get; }
    }
}

namespace Uno.Extensions.Navigation.UI
{
    /// <summary>
    /// Marks an element as a navigation region: uen:Region.Attached="True" and/or
    /// uen:Region.Name="MainFrame" (without Name, an attached element's x:Name is its region name).
    /// </summary>
    public static class Region
    {
        public static readonly DependencyProperty AttachedProperty =
            DependencyProperty.RegisterAttached("Attached", typeof(bool), typeof(Region), new PropertyMetadata(false));
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.RegisterAttached("Name", typeof(string), typeof(Region), new PropertyMetadata(null));
        public static readonly DependencyProperty InstanceProperty =
            DependencyProperty.RegisterAttached("Instance", typeof(IRegion), typeof(Region), new PropertyMetadata(null));

        public static bool GetAttached(DependencyObject element) => (bool)element.GetValue(AttachedProperty);
        public static void SetAttached(DependencyObject element, bool value) => element.SetValue(AttachedProperty, value);
        public static string GetName(DependencyObject element) => (string)element.GetValue(NameProperty);
        public static void SetName(DependencyObject element, string value) => element.SetValue(NameProperty, value);
        public static IRegion GetInstance(DependencyObject element) => (IRegion)element.GetValue(InstanceProperty);
        public static void SetInstance(DependencyObject element, IRegion value) => element.SetValue(InstanceProperty, value);

        /// <summary>The region name of a marked element, or null when it is not a region.</summary>
        internal static string RegionName(FrameworkElement e)
            => GetName(e) ?? (GetAttached(e) ? e.Name ?? "" : null);

        /// <summary>The first region element under root (depth first, not inside other regions) with that name (any name if null).</summary>
        internal static FrameworkElement Find(DependencyObject root, string name)
        {
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                if (child is FrameworkElement fe && RegionName(fe) is { } regionName)
                {
                    if (name is null || string.Equals(regionName, name, StringComparison.OrdinalIgnoreCase)) return fe;
                    continue;
                }
                if (Find(child, name) is { } found) return found;
            }
            return null;
        }
    }
}

namespace Uno.Extensions.Navigation
{
    /// <summary>One navigation entry: the route, its view map and the data handed to the view model.</summary>
    internal sealed record Entry(RouteMap Route, ViewMap Map, object Data, object ViewModel = null);

    /// <summary>
    /// A region shows pages in a Frame (keeping a back stack); views that are not pages replace the
    /// Frame's content. The Frame's Navigated event attaches each view's view model, also when
    /// going back (a fresh view model is created for the recreated page).
    /// </summary>
    internal sealed class FrameRegion : IRegion
    {
        private readonly NavigationService _service;
        private readonly SemaphoreSlim _gate = new(1, 1);

        private FrameRegion(NavigationService service, string name, FrameworkElement view, Frame frame)
        {
            _service = service;
            Name = name;
            View = view;
            Frame = frame;
            Frame.Navigated += OnNavigated;
        }

        public string Name { get; }
        public FrameworkElement View { get; }
        public Frame Frame { get; }

        public static FrameRegion For(NavigationService service, FrameworkElement element, string name)
        {
            if (UI.Region.GetInstance(element) is FrameRegion existing) return existing;
            Frame frame = element as Frame;
            if (frame is null)
            {
                frame = new Frame();
                if (element is ContentControl cc) cc.Content = frame;
                else if (element is Panel panel) panel.Children.Add(frame);
                else if (element is Border border) border.Child = frame;
                else throw new InvalidOperationException($"A {element.GetType().Name} cannot be a navigation region.");
            }
            var region = new FrameRegion(service, name, element, frame);
            UI.Region.SetInstance(element, region);
            return region;
        }

        private FrameworkElement _shown;

        /// <summary>The view that is replaced is discarded, as a Frame discards pages: its view model ends with it.</summary>
        private void Show(FrameworkElement view)
        {
            if (_shown != view) _service.Left(_shown);
            _shown = view;
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            if (e.Content is FrameworkElement view && e.Parameter is Entry entry) _service.Attach(view, this, entry);
            Show(e.Content as FrameworkElement);
        }

        /// <summary>Shows the entry; the entries in before are put beneath it in the back stack, unrealised.</summary>
        public async Task<FrameworkElement> ShowAsync(Entry entry, IEnumerable<Entry> before = null)
        {
            await _gate.WaitAsync();
            try
            {
                FrameworkElement view;
                if (typeof(Page).IsAssignableFrom(entry.Map.View))
                {
                    Frame.Navigate(entry.Map.View, entry);
                    view = (FrameworkElement)Frame.Content;
                }
                else
                {
                    view = (FrameworkElement)Activator.CreateInstance(entry.Map.View);
                    Frame.Content = view;
                    _service.Attach(view, this, entry);
                    Show(view);
                }
                foreach (var e in before ?? [])
                {
                    Frame.BackStack.Add(new PageStackEntry(e.Map.View, e, null));
                }
                return view;
            }
            finally
            {
                _gate.Release();
            }
        }

        public async Task<bool> GoBackAsync()
        {
            await _gate.WaitAsync();
            try
            {
                if (!Frame.CanGoBack) return false;
                Frame.GoBack();
                return true;
            }
            finally
            {
                _gate.Release();
            }
        }
    }
}
