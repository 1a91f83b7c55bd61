// Small local replacement of CommunityToolkit.Labs.WinUI.SettingsControls (not available here):
// SettingsCard (icon, header, description, content) and SettingsExpander (the same header row in
// an Expander whose body lists Items / ItemsSource).
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;

namespace CommunityToolkit.Labs.WinUI
{
    public enum ContentAlignment { Right, Left, Vertical }

    /// <summary>The header row: [HeaderIcon][Header / Description][Content].</summary>
    public class SettingsCard : ContentControl
    {
        private const string RowXaml = """
            <Grid ColumnSpacing="12" RowSpacing="6">
              <Grid.ColumnDefinitions><ColumnDefinition Width="Auto"/><ColumnDefinition Width="*"/><ColumnDefinition Width="Auto"/></Grid.ColumnDefinitions>
              <Grid.RowDefinitions><RowDefinition Height="Auto"/><RowDefinition Height="Auto"/></Grid.RowDefinitions>
              <ContentPresenter x:Name="PART_Icon" VerticalAlignment="Center"/>
              <StackPanel x:Name="PART_Texts" Grid.Column="1" VerticalAlignment="Center">
                <ContentPresenter x:Name="PART_Header"/>
                <ContentPresenter x:Name="PART_Description" Opacity="0.7"/>
              </StackPanel>
              <ContentPresenter x:Name="PART_Content" Grid.Column="2" VerticalAlignment="Center" Content="{TemplateBinding Content}" ContentTemplate="{TemplateBinding ContentTemplate}"/>
            </Grid>
            """;

        private static string TemplateXaml(string body) => $"""
            <ControlTemplate xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml" TargetType="ContentControl">
              {body}
            </ControlTemplate>
            """;

        private const string CardBody = """
            <Border Background="{TemplateBinding Background}" BorderBrush="{TemplateBinding BorderBrush}" BorderThickness="{TemplateBinding BorderThickness}" Padding="{TemplateBinding Padding}" CornerRadius="4">
            """ + RowXaml + "</Border>";

        public static readonly DependencyProperty HeaderProperty = Register(nameof(Header), typeof(object));
        public static readonly DependencyProperty DescriptionProperty = Register(nameof(Description), typeof(object));
        public static readonly DependencyProperty HeaderIconProperty = Register(nameof(HeaderIcon), typeof(IconElement));
        public static readonly DependencyProperty ContentAlignmentProperty = DependencyProperty.Register(nameof(ContentAlignment), typeof(ContentAlignment), typeof(SettingsCard),
            new PropertyMetadata(ContentAlignment.Right, (d, _) => ((SettingsCard)d).UpdateParts()));

        internal static DependencyProperty Register(string name, Type type, Type owner = null)
            => DependencyProperty.Register(name, type, owner ?? typeof(SettingsCard), new PropertyMetadata(null, (d, _) => (d as SettingsCard)?.UpdateParts()));

        /// <summary>
        /// This SettingsCard is a plain ContentControl built from a template string, so it has no
        /// click support; the toolkit's SettingsCard derives from ButtonBase and offers
        /// IsClickEnabled and an ActionIcon.
        /// </summary>
        public SettingsCard() : this(CardBody) { }

        internal SettingsCard(string body)
        {
            Template = (ControlTemplate)XamlReader.Load(TemplateXaml(body));
            HorizontalAlignment = HorizontalAlignment.Stretch;
            HorizontalContentAlignment = HorizontalAlignment.Right;
            Padding = new Thickness(16, 12, 16, 12);
            // In this stub the card brushes are read once from Application.Current.Resources and
            // stay null when a key is missing, whereas the toolkit card takes them from its
            // default style as theme resources.
            Background = Resource("CardBackgroundFillColorDefaultBrush");
            BorderBrush = Resource("CardStrokeColorDefaultBrush");
            BorderThickness = new Thickness(1);
        }

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
        public IconElement HeaderIcon { get => (IconElement)GetValue(HeaderIconProperty); set => SetValue(HeaderIconProperty, value); }
        public ContentAlignment ContentAlignment { get => (ContentAlignment)GetValue(ContentAlignmentProperty); set => SetValue(ContentAlignmentProperty, value); }

        private static Brush Resource(string key)
            => Application.Current?.Resources.TryGetValue(key, out var value) == true ? value as Brush : null;

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateParts();
        }

        private static object Text(object value, double opacity = 1)
            => value is string s ? new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap, Opacity = opacity } : value;

        internal virtual void UpdateParts()
        {
            if (GetTemplateChild("PART_Header") is ContentPresenter header) header.Content = Text(Header);
            if (GetTemplateChild("PART_Description") is ContentPresenter description) description.Content = Text(Description);
            if (GetTemplateChild("PART_Icon") is ContentPresenter icon) icon.Content = HeaderIcon;
            if (GetTemplateChild("PART_Content") is ContentPresenter content && GetTemplateChild("PART_Texts") is FrameworkElement texts)
            {
                bool vertical = ContentAlignment == ContentAlignment.Vertical, left = ContentAlignment == ContentAlignment.Left;
                Grid.SetRow(content, vertical ? 1 : 0);
                Grid.SetColumn(content, vertical || left ? 1 : 2);
                Grid.SetColumnSpan(content, vertical ? 2 : 1);
                content.HorizontalAlignment = vertical || left ? HorizontalAlignment.Stretch : HorizontalAlignment.Right;
                texts.Visibility = left ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }

    /// <summary>An Expander whose header is a settings row (Content on the right) and whose body lists the items.</summary>
    public class SettingsExpander : SettingsCard
    {
        /// <summary>
        /// The body is a stock Expander holding a plain ItemsControl, so this stub has no
        /// ItemsHeader or ItemsFooter slots, unlike the toolkit's SettingsExpander.
        /// </summary>
        private const string Body = """
            <Expander x:Name="PART_Expander" HorizontalAlignment="Stretch" HorizontalContentAlignment="Stretch">
              <ItemsControl x:Name="PART_Items"/>
            </Expander>
            """;

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(SettingsExpander),
            new PropertyMetadata(false, (d, _) => ((SettingsExpander)d).UpdateParts()));
        public static readonly DependencyProperty ItemsSourceProperty = Register(nameof(ItemsSource), typeof(object), typeof(SettingsExpander));
        public static readonly DependencyProperty ItemTemplateProperty = Register(nameof(ItemTemplate), typeof(DataTemplate), typeof(SettingsExpander));

        private Expander _expander;

        public SettingsExpander() : base(Body)
        {
            Background = null;
            BorderThickness = new Thickness(0);
            Padding = new Thickness(0);
        }

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public IList<object> Items { get; } = new ObservableCollection<object>();
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            UpdateParts();
        }

        internal override void UpdateParts()
        {
            if (GetTemplateChild("PART_Expander") is Expander expander)
            {
                if (_expander != expander)
                {
                    _expander = expander;
                    expander.Header = new SettingsCard { Background = null, BorderThickness = new Thickness(0), Padding = new Thickness(0, 8, 0, 8) };
                    expander.Expanding += (_, _) => IsExpanded = true;
                    expander.Collapsed += (_, _) => IsExpanded = false;
                }
                var row = (SettingsCard)expander.Header;
                (row.Header, row.Description, row.HeaderIcon, row.ContentAlignment, row.Content) = (Header, Description, HeaderIcon, ContentAlignment, Content);
                expander.IsExpanded = IsExpanded;
            }
            if (GetTemplateChild("PART_Items") is ItemsControl items)
            {
                items.ItemTemplate = ItemTemplate;
                var source = ItemsSource ?? Items;
                if (!ReferenceEquals(items.ItemsSource, source)) items.ItemsSource = source;
            }
        }
    }
}
