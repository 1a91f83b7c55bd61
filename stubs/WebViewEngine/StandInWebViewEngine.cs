// Local stand-in for the WebView2 engine, which Uno has not on X11 here. Registration: Uno's CoreWebView2 asks
// ApiExtensibility for an INativeWebViewProvider (owner: the CoreWebView2) when the WebView2 template applies; the
// provider's CreateNativeWebView and Uno's INativeWebView are internal to Uno, so both are implemented through
// DispatchProxy and forward to StandInWebView. DispatchProxy marks its generated assembly IgnoresAccessChecksTo for
// each non-public interface it implements; the native view is made as Uno.UI's internal ICleanableNativeWebView
// (INativeWebView + OnLoaded/OnUnloaded) first, which covers Uno.UI, so the provider's internal member can be
// implemented too (without that, loading the provider proxy fails with a TypeLoadException).
using System.Reflection;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using Uno.Foundation.Extensibility;
using Uno.Web.WebView2.Core;

namespace Evtanix.Stubs.WebViewEngine;

public static class StandInWebViewEngine
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly Type NativeWebViewType = typeof(INativeWebViewProvider).Assembly.GetType("Uno.UI.Xaml.Controls.ICleanableNativeWebView", true);

    /// <summary>Makes every WebView2 created from now on use this engine (call before the Uno host runs).</summary>
    public static void Register()
    {
        DispatchProxy.Create(NativeWebViewType, typeof(Forwarder)); // see above: must come before the provider proxy
        ApiExtensibility.Register(typeof(INativeWebViewProvider), Provide);
    }

    static object Provide(object owner)
    {
        var provider = (Forwarder)DispatchProxy.Create(typeof(INativeWebViewProvider), typeof(Forwarder));
        provider.Target = args => Create((CoreWebView2)owner, (ContentPresenter)args[0]);
        return provider;
    }

    static object Create(CoreWebView2 core, ContentPresenter presenter)
    {
        var view = new StandInWebView(core, presenter);
        var proxy = (Forwarder)DispatchProxy.Create(NativeWebViewType, typeof(Forwarder));
        proxy.View = view;
        return proxy;
    }

    /// <summary>Calls an internal member of CoreWebView2 (RaiseNavigationStarting, RaiseNavigationCompleted, ...).</summary>
    internal static object Call(CoreWebView2 core, string name, params object[] args)
    {
        var method = typeof(CoreWebView2).GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length);
        var result = method.Invoke(core, args);
        return method.GetParameters().LastOrDefault() is { ParameterType.IsByRef: true } ? args[^1] : result;
    }

    /// <summary>Implements either interface: the provider (Target) or the native web view (View, by member name).</summary>
    public class Forwarder : DispatchProxy
    {
        internal Func<object[], object> Target;
        internal StandInWebView View;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (Target != null) return Target(args);
            switch (method.Name)
            {
                case "get_DocumentTitle": return View.Title;
                case "ProcessNavigation": View.ProcessNavigation(args[0]); return null;
                case "GoBack": View.Go(-1); return null;
                case "GoForward": View.Go(+1); return null;
                case "Reload": View.Go(0); return null;
                case "Stop": View.Stop(); return null;
                case "ExecuteScriptAsync" or "InvokeScriptAsync": return Task.FromResult<string>(null); // no script engine
                default: return null; // SetScrollingEnabled, OnLoaded, OnUnloaded: nothing to do
            }
        }
    }
}
