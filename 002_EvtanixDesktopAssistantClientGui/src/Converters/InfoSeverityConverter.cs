/*
 * Translates between the client's InfoSeverity enum and the WinUI InfoBarSeverity enum by member
 * name, in both directions, so an InfoBar can bind to a service-level severity.
 */
using System;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    public class InfoSeverityConverter: IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is InfoSeverity severity)
            {
                // The mapping goes through the member's name: an InfoSeverity member named Error
                // would become InfoBarSeverity.Error. A name with no counterpart makes Enum.Parse
                // throw.
                return (InfoBarSeverity)Enum.Parse(typeof(InfoBarSeverity), severity.ToString());
            }
            throw new InvalidOperationException("Objet must be of type InformationSeverity");
        }

        public object? ConvertBack(object value, Type targetType, object parameter, string language)
        {
            if (value is InfoBarSeverity severity)
            {
                return (InfoSeverity)Enum.Parse(typeof(InfoSeverity), severity.ToString());
            }
            throw new InvalidOperationException("Objet must be of type InfoBarSeverity");
        }
    }
}
