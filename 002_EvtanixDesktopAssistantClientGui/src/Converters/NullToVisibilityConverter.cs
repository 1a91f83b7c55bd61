/*
 * Maps a bound value to Visibility; ConvertBack throws, so the converter suits only one-way
 * bindings.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// Null (or an empty string) is collapsed, anything else visible.
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            // Only null and "" collapse; whitespace, zero or false stay visible.
            return value == null || (value is string text && text.Length == 0) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
