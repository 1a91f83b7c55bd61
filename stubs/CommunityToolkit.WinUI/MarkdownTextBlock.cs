// Small local replacement of CommunityToolkit.WinUI.UI.Controls.Markdown (not available here):
// MarkdownTextBlock renders Markdown parsed by Markdig into TextBlocks in a StackPanel.
using Markdig;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using MdBlock = Markdig.Syntax.Block;
using MdInline = Markdig.Syntax.Inlines.Inline;
using XamlInline = Microsoft.UI.Xaml.Documents.Inline;

namespace CommunityToolkit.WinUI.UI.Controls
{
    public class LinkClickedEventArgs : EventArgs
    {
        public LinkClickedEventArgs(string link) => Link = link;
        public string Link { get; }
    }

    /// <summary>
    /// These args have no Tooltip and no GetDeferral, unlike the toolkit's ImageResolvingEventArgs.
    /// ResolveImage reads Image and Handled as soon as the handlers return, so a handler must set
    /// both before it returns.
    /// </summary>
    public class ImageResolvingEventArgs : EventArgs
    {
        public ImageResolvingEventArgs(string url) => Url = url;
        public string Url { get; }
        /// <summary>Set by a handler (with Handled) to supply the image.</summary>
        public ImageSource Image { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Headings, paragraphs, emphasis, inline and block code, quotes, lists, tables, rules, links
    /// (a click raises LinkClicked) and images (ImageResolving may supply the image; otherwise an
    /// absolute URL is loaded).
    /// </summary>
    public class MarkdownTextBlock : ContentControl
    {
        private static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder().UsePipeTables().UseEmphasisExtras().UseAutoLinks().Build();
        private static readonly FontFamily Mono = new("monospace");
        private static readonly Brush Faint = new SolidColorBrush(Microsoft.UI.ColorHelper.FromArgb(0x30, 0x80, 0x80, 0x80));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(MarkdownTextBlock),
            new PropertyMetadata(null, (d, _) => ((MarkdownTextBlock)d).Render()));

        public static readonly DependencyProperty IsTextSelectionEnabledProperty = DependencyProperty.Register(nameof(IsTextSelectionEnabled), typeof(bool), typeof(MarkdownTextBlock),
            new PropertyMetadata(true, (d, _) => ((MarkdownTextBlock)d).Render()));

        public MarkdownTextBlock()
        {
            DefaultStyleKey = typeof(ContentControl);
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsTextSelectionEnabled { get => (bool)GetValue(IsTextSelectionEnabledProperty); set => SetValue(IsTextSelectionEnabledProperty, value); }

        public event EventHandler<LinkClickedEventArgs> LinkClicked;
        public event EventHandler<ImageResolvingEventArgs> ImageResolving;

        private void Render()
        {
            var panel = new StackPanel { Spacing = 8 };
            foreach (var block in Markdown.Parse(Text ?? "", Pipeline)) Add(panel, block);
            Content = panel;
        }

        private void Add(Panel panel, MdBlock block)
        {
            switch (block)
            {
                case HeadingBlock heading:
                    var title = NewText(heading.Inline, panel);
                    // Heading sizes are fixed in this stub, while the toolkit's MarkdownTextBlock
                    // exposes properties such as Header1FontSize for them.
                    title.FontSize = heading.Level switch { 1 => 28, 2 => 24, 3 => 20, 4 => 18, _ => 16 };
                    title.FontWeight = FontWeights.SemiBold;
                    break;
                case ParagraphBlock paragraph:
                    NewText(paragraph.Inline, panel);
                    break;
                case CodeBlock code:
                    var lines = string.Join("\n", code.Lines.Lines.Take(code.Lines.Count).Select(l => l.ToString()));
                    panel.Children.Add(new Border
                    {
                        Background = Faint, Padding = new Thickness(8), CornerRadius = new CornerRadius(4),
                        Child = new TextBlock { Text = lines, FontFamily = Mono, IsTextSelectionEnabled = IsTextSelectionEnabled, TextWrapping = TextWrapping.Wrap },
                    });
                    break;
                case QuoteBlock quote:
                    var inner = new StackPanel { Spacing = 8 };
                    foreach (var child in quote) Add(inner, child);
                    panel.Children.Add(new Border { BorderBrush = Faint, BorderThickness = new Thickness(4, 0, 0, 0), Padding = new Thickness(12, 0, 0, 0), Child = inner });
                    break;
                case ListBlock list:
                    var items = new StackPanel { Spacing = 4 };
                    int number = int.TryParse(list.OrderedStart, out var start) ? start : 1;
                    foreach (var item in list.OfType<ListItemBlock>())
                    {
                        var row = new Grid { ColumnSpacing = 6 };
                        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
                        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        row.Children.Add(new TextBlock { Text = list.IsOrdered ? $"{number++}." : "•", HorizontalAlignment = HorizontalAlignment.Right });
                        var body = new StackPanel { Spacing = 4 };
                        foreach (var child in item) Add(body, child);
                        Grid.SetColumn(body, 1);
                        row.Children.Add(body);
                        items.Children.Add(row);
                    }
                    panel.Children.Add(items);
                    break;
                case Table table:
                    panel.Children.Add(NewTable(table));
                    break;
                case ThematicBreakBlock:
                    panel.Children.Add(new Border { Height = 1, Background = Faint, Margin = new Thickness(0, 4, 0, 4) });
                    break;
                case LeafBlock leaf when leaf.Lines.Count > 0:
                    panel.Children.Add(new TextBlock { Text = leaf.Lines.ToString(), TextWrapping = TextWrapping.Wrap });
                    break;
                case ContainerBlock container:
                    foreach (var child in container) Add(panel, child);
                    break;
            }
        }

        private Grid NewTable(Table table)
        {
            var grid = new Grid { BorderBrush = Faint, BorderThickness = new Thickness(1) };
            int columns = table.OfType<TableRow>().Select(r => r.Count).DefaultIfEmpty(0).Max();
            for (int c = 0; c < columns; c++) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            int r = 0;
            foreach (var row in table.OfType<TableRow>())
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                int c = 0;
                foreach (var cell in row.OfType<TableCell>())
                {
                    var body = new StackPanel();
                    foreach (var child in cell) Add(body, child);
                    var border = new Border { BorderBrush = Faint, BorderThickness = new Thickness(0.5), Padding = new Thickness(6, 3, 6, 3), Child = body };
                    if (row.IsHeader) border.Background = Faint;
                    Grid.SetRow(border, r);
                    Grid.SetColumn(border, c++);
                    grid.Children.Add(border);
                }
                r++;
            }
            return grid;
        }

        /// <summary>Adds a TextBlock for the inlines, followed by the images they contain.</summary>
        private TextBlock NewText(ContainerInline inlines, Panel panel)
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, IsTextSelectionEnabled = IsTextSelectionEnabled };
            var images = new List<string>();
            if (inlines is not null) AddInlines(text.Inlines, inlines, images);
            panel.Children.Add(text);
            foreach (var url in images)
            {
                if (ResolveImage(url) is { } source)
                    panel.Children.Add(new Image { Source = source, Stretch = Stretch.Uniform, MaxHeight = 480, HorizontalAlignment = HorizontalAlignment.Left });
            }
            return text;
        }

        private void AddInlines(InlineCollection target, ContainerInline container, List<string> images)
        {
            foreach (var inline in container) { if (Convert(inline, images) is { } converted) target.Add(converted); }
        }

        private XamlInline Convert(MdInline inline, List<string> images)
        {
            switch (inline)
            {
                case LiteralInline literal:
                    return new Run { Text = literal.Content.ToString() };
                case CodeInline code:
                    return new Run { Text = code.Content, FontFamily = Mono };
                case LineBreakInline lineBreak:
                    return lineBreak.IsHard ? new LineBreak() : new Run { Text = " " };
                case HtmlEntityInline entity:
                    return new Run { Text = entity.Transcoded.ToString() };
                case HtmlInline html:
                    return new Run { Text = html.Tag };
                case AutolinkInline auto:
                    return NewLink(auto.IsEmail ? "mailto:" + auto.Url : auto.Url, new Run { Text = auto.Url });
                case LinkInline { IsImage: true } image:
                    // Images are taken out of the text flow, and NewText adds them as separate
                    // Image elements below the paragraph's TextBlock, so they never sit inline
                    // with the surrounding words as they do in the toolkit control.
                    images.Add(image.Url);
                    return null;
                case LinkInline link:
                    var label = new Span();
                    AddInlines(label.Inlines, link, images);
                    return NewLink(link.Url, label);
                case EmphasisInline emphasis:
                    Span span = emphasis.DelimiterChar == '~' ? new Span { TextDecorations = Windows.UI.Text.TextDecorations.Strikethrough }
                        : emphasis.DelimiterCount >= 2 ? new Bold() : new Italic();
                    AddInlines(span.Inlines, emphasis, images);
                    return span;
                case ContainerInline other:
                    var group = new Span();
                    AddInlines(group.Inlines, other, images);
                    return group;
                default:
                    return new Run { Text = inline.ToString() };
            }
        }

        private Hyperlink NewLink(string url, XamlInline content)
        {
            var link = new Hyperlink();
            link.Inlines.Add(content);
            link.Click += (_, _) => LinkClicked?.Invoke(this, new LinkClickedEventArgs(url));
            return link;
        }

        private ImageSource ResolveImage(string url)
        {
            var args = new ImageResolvingEventArgs(url);
            ImageResolving?.Invoke(this, args);
            if (args.Handled && args.Image is not null) return args.Image;
            // An unhandled relative URL gives no image in this stub, because only absolute URIs
            // are loaded, whereas the toolkit control can combine relative paths with its
            // UriPrefix.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? new BitmapImage(uri) : null;
        }
    }
}
