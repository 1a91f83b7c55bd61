// Local stand-in for the WebView2 engine, which Uno has not on X11 here. It renders no arbitrary HTML: it loads a
// page with HttpClient, follows redirects itself (raising NavigationStarting for every address, so a handler sees
// e.g. the OAuth redirect URI with ?code=, and may cancel it), fetches only http(s), raises NavigationCompleted, and
// shows the page as plain native controls: title and headings as text, the first form's inputs as TextBox/PasswordBox/
// CheckBox (hidden ones kept), its submit buttons and the page's links as buttons.
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.Web.WebView2.Core;
using Windows.System;

namespace Evtanix.Stubs.WebViewEngine;

internal sealed class StandInWebView(CoreWebView2 core, ContentPresenter presenter)
{
    /// <summary>One cookie jar for all views, like a browser profile; redirects are followed by hand.</summary>
    static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true, CookieContainer = new CookieContainer() });
    const RegexOptions Html = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    static readonly Regex AttrRx = new(@"([\w:-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");

    readonly List<Uri> _history = new();
    int _current = -1;
    CancellationTokenSource _cts;
    public string Title { get; private set; } = "";

    public void ProcessNavigation(object target)
    {
        switch (target)
        {
            case Uri uri: Navigate(new HttpRequestMessage(HttpMethod.Get, uri)); break;
            case HttpRequestMessage request: Navigate(request); break;
            case string html when !Starting(html):
                Render(new Uri("about:blank"), html, true);
                Completed(null, true, 200, CoreWebView2WebErrorStatus.Unknown);
                break;
        }
    }

    public void Go(int delta)
    {
        if (_current + delta < 0 || _current + delta >= _history.Count) return;
        _current += delta;
        HistoryChanged();
        Navigate(new HttpRequestMessage(HttpMethod.Get, _history[_current]), record: false);
    }

    public void Stop() => _cts?.Cancel();

    void HistoryChanged()
    {
        StandInWebViewEngine.Call(core, "SetHistoryProperties", _current > 0, _current < _history.Count - 1);
        StandInWebViewEngine.Call(core, "RaiseHistoryChanged");
    }

    bool Starting(object address) => (bool)StandInWebViewEngine.Call(core, "RaiseNavigationStarting", address, false);

    void Completed(Uri uri, bool ok, int status, CoreWebView2WebErrorStatus error, bool setSource = true) =>
        StandInWebViewEngine.Call(core, "RaiseNavigationCompleted", uri, ok, status, error, setSource);

    async void Navigate(HttpRequestMessage request, bool record = true)
    {
        _cts?.Cancel();
        var cts = _cts = new CancellationTokenSource();
        for (var hops = 0; ; hops++)
        {
            var uri = request.RequestUri!;
            if (Starting(uri)) { Completed(uri, false, 0, CoreWebView2WebErrorStatus.OperationCanceled, false); return; }
            if (uri.Scheme is not ("http" or "https"))
            {
                Render(uri, $"This stand-in engine loads only http(s) addresses, not {uri}.", false);
                Completed(uri, false, 0, CoreWebView2WebErrorStatus.Unknown);
                return;
            }
            HttpResponseMessage response;
            string body;
            try
            {
                response = await Http.SendAsync(request, cts.Token);
                body = await response.Content.ReadAsStringAsync(cts.Token);
            }
            catch (Exception) when (cts.IsCancellationRequested) { return; } // Stop() or a newer navigation
            catch (Exception e)
            {
                Render(uri, $"Could not load {uri}: {e.Message}", false);
                var error = e is HttpRequestException { HttpRequestError: HttpRequestError.NameResolutionError } ? CoreWebView2WebErrorStatus.HostNameNotResolved
                    : e is TaskCanceledException ? CoreWebView2WebErrorStatus.Timeout : CoreWebView2WebErrorStatus.CannotConnect;
                Completed(uri, false, 0, error);
                return;
            }
            if (cts.IsCancellationRequested) return;
            if ((int)response.StatusCode is >= 300 and < 400 && response.Headers.Location is { } location)
            {
                if (hops == 20) { Render(uri, "Too many redirects.", false); Completed(uri, false, (int)response.StatusCode, CoreWebView2WebErrorStatus.RedirectFailed); return; }
                var keep = response.StatusCode is HttpStatusCode.TemporaryRedirect or HttpStatusCode.PermanentRedirect;
                request = new HttpRequestMessage(keep ? request.Method : HttpMethod.Get, new Uri(uri, location)) { Content = keep ? request.Content : null };
                continue;
            }
            // Only GET results go into the history here; WebView2 also keeps pages reached by a
            // form POST as history entries.
            if (record && request.Method == HttpMethod.Get)
            {
                _history.RemoveRange(_current + 1, _history.Count - _current - 1);
                _history.Add(uri);
                _current = _history.Count - 1;
                HistoryChanged();
            }
            var isHtml = response.Content.Headers.ContentType?.MediaType is null or "text/html" or "application/xhtml+xml";
            Render(uri, body, isHtml);
            Completed(uri, response.IsSuccessStatusCode, (int)response.StatusCode, CoreWebView2WebErrorStatus.Unknown);
            return;
        }
    }

    static Dictionary<string, string> Attrs(string s)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (Match m in AttrRx.Matches(s))
            d.TryAdd(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value));
        return d;
    }

    static string Text(string html) => WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")).Trim();

    /// <summary>Shows a page (or a message) in the WebView2's template root.</summary>
    void Render(Uri page, string content, bool isHtml)
    {
        var panel = new StackPanel { Spacing = 8, Padding = new Thickness(24), MaxWidth = 560, HorizontalAlignment = HorizontalAlignment.Left };
        panel.Children.Add(new TextBlock { Text = page.ToString(), FontSize = 11, Opacity = 0.6, TextWrapping = TextWrapping.Wrap });
        var title = isHtml ? Text(Regex.Match(content, "<title[^>]*>(.*?)</title>", Html).Groups[1].Value) : "";
        if (title != Title) { Title = title; StandInWebViewEngine.Call(core, "OnDocumentTitleChanged"); }
        // Plain (non-HTML) content is cut to its first 4000 characters, where WebView2 shows all
        // of it.
        if (!isHtml) panel.Children.Add(new TextBlock { Text = content.Length > 4000 ? content[..4000] : content, TextWrapping = TextWrapping.Wrap });
        else
        {
            var body = Regex.Replace(Regex.Match(content, "<body[^>]*>(.*)</body>", Html) is { Success: true } b ? b.Groups[1].Value : content, "<(script|style)\\b.*?</\\1>", "", Html);
            foreach (Match h in Regex.Matches(body, @"<h([1-3])[^>]*>(.*?)</h\1>", Html))
                panel.Children.Add(new TextBlock { Text = Text(h.Groups[2].Value), FontSize = 30 - 4 * int.Parse(h.Groups[1].Value), TextWrapping = TextWrapping.Wrap });
            if (Regex.Match(body, @"<form\b([^>]*)>(.*?)</form>", Html) is { Success: true } form) AddForm(panel, page, Attrs(form.Groups[1].Value), form.Groups[2].Value);
            foreach (Match a in Regex.Matches(body, @"<a\b([^>]*)>(.*?)</a>", Html))
                if (Attrs(a.Groups[1].Value).TryGetValue("href", out var href) && !href.StartsWith('#') && Uri.TryCreate(page, href, out var target)
                    && !target.Scheme.Equals("javascript", StringComparison.OrdinalIgnoreCase))
                {
                    var link = new HyperlinkButton { Content = Text(a.Groups[2].Value) is { Length: > 0 } t ? t : href };
                    link.Click += (_, _) => Navigate(new HttpRequestMessage(HttpMethod.Get, target));
                    panel.Children.Add(link);
                }
        }
        presenter.Content = new ScrollViewer { Content = panel, Background = new SolidColorBrush(Microsoft.UI.Colors.White) };
    }

    /// <summary>The first form: inputs as native controls; a submit button (or Enter in a text box) sends it.</summary>
    void AddForm(StackPanel panel, Uri page, Dictionary<string, string> form, string html)
    {
        var fields = new List<(string Name, Func<string> Value)>();
        var labels = Regex.Matches(html, @"<label\b[^>]*>((?:(?!</label>).)*?)<input\b([^>]*)>", Html).ToDictionary(m => m.Groups[2].Value, m => Text(m.Groups[1].Value), StringComparer.Ordinal);
        void Submit(string name, string value)
        {
            var pairs = fields.Select(f => (f.Name, Value: f.Value())).Where(f => !string.IsNullOrEmpty(f.Name) && f.Value != null)
                .Concat(string.IsNullOrEmpty(name) ? [] : [(name, value ?? "")]).Select(f => KeyValuePair.Create(f.Name, f.Value)).ToList();
            if (!Uri.TryCreate(page, form.GetValueOrDefault("action") ?? "", out var action)) return;
            if (form.GetValueOrDefault("method")?.Equals("post", StringComparison.OrdinalIgnoreCase) == true)
                Navigate(new HttpRequestMessage(HttpMethod.Post, action) { Content = new FormUrlEncodedContent(pairs) });
            else
                Navigate(new HttpRequestMessage(HttpMethod.Get, new UriBuilder(action) { Query = string.Join("&", pairs.Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value)}")) }.Uri));
        }
        // Only input and button elements are read, so a select or textarea in the form is neither
        // shown nor sent, unlike WebView2, which shows and submits them.
        foreach (Match m in Regex.Matches(html, @"<input\b([^>]*)>|<button\b([^>]*)>(.*?)</button>", Html))
        {
            var a = Attrs(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            string name = a.GetValueOrDefault("name"), value = a.GetValueOrDefault("value"), type = a.GetValueOrDefault("type")?.ToLowerInvariant() ?? (m.Groups[1].Success ? "text" : "submit");
            var header = labels.GetValueOrDefault(m.Groups[1].Value) ?? name;
            if (type == "hidden") fields.Add((name, () => value ?? ""));
            else if (type is "submit" or "image" or "button" or "reset")
            {
                // Reset and plain buttons are shown disabled. In WebView2, reset puts the form's
                // fields back to their initial values.
                var button = new Button { Content = m.Groups[3].Success ? Text(m.Groups[3].Value) : value ?? "Submit", IsEnabled = type is "submit" or "image" };
                button.Click += (_, _) => Submit(name, value);
                panel.Children.Add(button);
            }
            else if (type is "checkbox" or "radio")
            {
                // Radio inputs become independent check boxes, so several of one group can be
                // checked and sent. In WebView2, checking one radio unchecks the others of its
                // name.
                var box = new CheckBox { Content = header, IsChecked = a.ContainsKey("checked") };
                fields.Add((name, () => box.IsChecked == true ? value ?? "on" : null));
                panel.Children.Add(box);
            }
            else
            {
                Control input = type == "password" ? new PasswordBox { Header = header, Password = value ?? "" }
                    : new TextBox { Header = header, Text = value ?? "", PlaceholderText = a.GetValueOrDefault("placeholder") ?? "" };
                input.Name = a.GetValueOrDefault("id") ?? name ?? "";
                fields.Add((name, () => input is PasswordBox p ? p.Password : ((TextBox)input).Text));
                // Enter submits without any button's name and value. In WebView2, this implicit
                // submission sends the form's first submit button as the submitter.
                input.KeyDown += (_, e) => { if (e.Key == VirtualKey.Enter) { e.Handled = true; Submit(null, null); } };
                panel.Children.Add(input);
            }
        }
    }
}
