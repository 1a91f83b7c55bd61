using System;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

/// <summary>
/// Sort of like ValueConversion https://learn.microsoft.com/en-us/dotnet/framework/wpf/data/how-to-convert-data-using-ivalueconverter
/// But simpler since we use x:Bind everywhere now
/// Unlike the IValueConverter we use, this only works for one-way binding
/// </summary>
internal class StringToObjectConverter : IValueConverter
{
    public ResourceDictionary Items { get; set; } = new ResourceDictionary();
    public object Default { get; set; } = new object();
    
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var s = value as string;
        // A null or non-string value makes s null, which falls to Default when absent.
        if (!Items.Keys.Contains(s))
            return Default;
        return Items[s];
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException("This converter only works for one way binding");
    }
}
