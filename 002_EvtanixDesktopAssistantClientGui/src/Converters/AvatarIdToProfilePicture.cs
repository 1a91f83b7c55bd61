using System;
using System.IO;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media.Imaging;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// An avatar's id to its picture in the avatars folder; no id, or an id without a file, gives no
    /// picture (PersonPicture then shows the initials or its glyph).
    /// </summary>
    public class AvatarIdToProfilePicture : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            string? path = value == null ? null : AppUtils.GetAvatarsPath() + value;
            return path != null && File.Exists(path) ? new BitmapImage(new Uri(path)) : null;
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
