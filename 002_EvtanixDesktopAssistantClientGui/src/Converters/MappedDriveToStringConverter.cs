/*
 * Turns a MappedDrive enum value into a drive root string for display and parses such a string
 * back. The text "None" stands for MappedDrive.None in both directions.
 */
using System;
using Evtanix.DesktopAssistant.Bond;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// converts a mapped drive to its root path string ("None" when no drive is mapped)
    /// </summary>
    public class MappedDriveToStringConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is MappedDrive mappedDrive)
            {
                // A member named D would give "D:\", built from the member name plus ":\".
                return mappedDrive != MappedDrive.None ? $"{mappedDrive}:\\" : "None";
            }

            throw new ArgumentException("Value must be of type MappedDrive");
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            if (value is string str)
            {
                if (str == "None")
                {
                    return MappedDrive.None;
                }

                // Only the first character is parsed, so "D:\" maps back to member D. An empty
                // string makes str[0] throw, and a failed parse falls through to the
                // ArgumentException.
                if (Enum.TryParse(typeof(MappedDrive), str[0].ToString(), out var result))
                {
                    return result;
                }
            }

            throw new ArgumentException("Value must be a string representing a MappedDrive");
        }
    }
}
