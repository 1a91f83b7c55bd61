using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// Looks up a binding value's string form in a bindable dictionary and returns the matching
    /// string. It returns null when there is no table or no matching key. Binding back is not
    /// supported.
    /// </summary>
    public class StringLookupConverter : DependencyObject, IValueConverter
    {
        public IDictionary<string, string>? LookupTable
        {
            get => (IDictionary<string, string>?)GetValue(LookupTableProperty);
            set => SetValue(LookupTableProperty, value);
        }

        /// <summary>
        /// Registering LookupTable as a dependency property, which needs the DependencyObject base,
        /// lets XAML bind or set the table on the converter.
        /// </summary>
        public static readonly DependencyProperty LookupTableProperty =
            DependencyProperty.Register(nameof(LookupTable), typeof(IDictionary<string, string>), typeof(StringLookupConverter), new PropertyMetadata(default(IDictionary<string, string>)));

        public object? Convert(object value, System.Type targetType, object parameter, string language)
        {
            if (LookupTable == null)
            {
                return null;
            }

            // Keys are matched against value.ToString(), so an enum value is looked up by its
            // member name. A null value throws on that ToString call.
            if (!LookupTable.TryGetValue(value.ToString() ?? "", out var result))
            {
                return null;
            }

            return result;
        }

        public object? ConvertBack(object value, System.Type targetType, object parameter, string language)
        {
            throw new System.NotImplementedException();
        }
    }
}
