/*
 * Maps a bool to one of two configurable objects for XAML bindings and maps those objects back to
 * a bool. Both directions compare against TrueObject and FalseObject, which default to the
 * booleans themselves.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// converts a boolean to an object (usually a string)
    /// </summary>
    public class BoolToObjectConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is bool b)
            {
                return b ? this.TrueObject : this.FalseObject;
            }

            throw new InvalidOperationException("the type must be a  boolean");
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            // Equals is called on the incoming value, so a null value throws here. TrueObject is
            // checked first, so if both objects are equal the result is true.
            if (value!.Equals(this.TrueObject))
            {
                return true;
            }

            if (value.Equals(this.FalseObject))
            {
                return false;
            }
            throw new InvalidOperationException("invalid type");
        }

        public object? TrueObject { get; set; } = true;
        public object? FalseObject { get; set; } = false;
    }
}
