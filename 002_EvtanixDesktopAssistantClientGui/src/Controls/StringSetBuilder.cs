/*
 * Every dependency property change calls Refresh, which rebuilds both the combo box items and the
 * selected rows from scratch. The add and remove buttons change SelectedList in place, which
 * raises no property change, so each calls Refresh itself afterwards. Without a SelectedList,
 * adding does nothing and no rows are shown.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;

/// <summary>
/// Builds a set of strings: a combo box offers the InputListSource entries not yet in
/// SelectedList (with their Descriptions as tooltips), "+" adds the chosen one and "✕" removes
/// a selected one. SelectedList is edited in place.
/// </summary>
public sealed partial class StringSetBuilder : UserControl
{
    private readonly ComboBox _input = new() { HorizontalAlignment = HorizontalAlignment.Stretch };
    /// <summary>
    /// Holds one row per selected string: a remove button beside its text.
    /// </summary>
    private readonly StackPanel _selected = new() { Spacing = 4 };

    public StringSetBuilder()
    {
        Button add = new() { Content = "+" };
        add.Click += (sender, e) =>
        {
            // Needs a chosen item and a list, and skips a duplicate, so the set holds each string
            // once.
            if (_input.SelectedItem is string item && SelectedList != null && !SelectedList.Contains(item))
            {
                SelectedList.Add(item);
                Refresh();
            }
        };
        // Column 0 takes the remaining width for the combo box; column 1 fits the button.
        Grid input = new() { ColumnSpacing = 4 };
        input.ColumnDefinitions.Add(new ColumnDefinition());
        input.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        Grid.SetColumn(add, 1);
        input.Children.Add(_input);
        input.Children.Add(add);
        Content = new StackPanel { Spacing = 4, Children = { input, _selected } };
    }

    public IEnumerable<string> InputListSource
    {
        get => (IEnumerable<string>)GetValue(InputListSourceProperty);
        set => SetValue(InputListSourceProperty, value);
    }

    /// <summary>
    /// All three properties share OnChanged, so setting them in any order gives the same result.
    /// </summary>
    public static readonly DependencyProperty InputListSourceProperty =
        DependencyProperty.Register(nameof(InputListSource), typeof(IEnumerable<string>), typeof(StringSetBuilder), new PropertyMetadata(null, OnChanged));

    public ICollection<string> SelectedList
    {
        get => (ICollection<string>)GetValue(SelectedListProperty);
        set => SetValue(SelectedListProperty, value);
    }

    public static readonly DependencyProperty SelectedListProperty =
        DependencyProperty.Register(nameof(SelectedList), typeof(ICollection<string>), typeof(StringSetBuilder), new PropertyMetadata(null, OnChanged));

    public IDictionary<string, string> Descriptions
    {
        get => (IDictionary<string, string>)GetValue(DescriptionsProperty);
        set => SetValue(DescriptionsProperty, value);
    }

    public static readonly DependencyProperty DescriptionsProperty =
        DependencyProperty.Register(nameof(Descriptions), typeof(IDictionary<string, string>), typeof(StringSetBuilder), new PropertyMetadata(null, OnChanged));

    private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((StringSetBuilder)d).Refresh();

    private void Refresh()
    {
        // Copied so that a null list counts as empty and later edits don't alter this pass.
        var selected = SelectedList?.ToList() ?? new List<string>();
        // Except also drops duplicates: inputs ["a","b","a"] with "b" selected offer only ["a"].
        _input.ItemsSource = (InputListSource ?? Enumerable.Empty<string>()).Except(selected).ToList();
        _selected.Children.Clear();
        foreach (string item in selected)
        {
            Button remove = new() { Content = "✕" };
            // Each handler captures its own item; after the removal, Refresh offers that string in
            // the combo box again.
            remove.Click += (sender, e) =>
            {
                SelectedList.Remove(item);
                Refresh();
            };
            TextBlock text = new() { Text = item, VerticalAlignment = VerticalAlignment.Center };
            // A tooltip appears only for strings that have an entry in Descriptions.
            if (Descriptions != null && Descriptions.TryGetValue(item, out string? description))
            {
                ToolTipService.SetToolTip(text, description);
            }
            _selected.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, Children = { remove, text } });
        }
    }
}
