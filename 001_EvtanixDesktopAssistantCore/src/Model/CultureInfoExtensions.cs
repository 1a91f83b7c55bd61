/*
 * Builds a Language from a CultureInfo's two- and three-letter ISO codes and its English and
 * native names.
 */
using System.Globalization;

namespace Evtanix.DesktopAssistant.Core.Model
{
    public static class CultureInfoExtensions
    {
        public static Language ToLanguage(this CultureInfo Culture) =>
            new Language(Culture.TwoLetterISOLanguageName, Culture.ThreeLetterISOLanguageName, Culture.EnglishName, Culture.NativeName);
    }
}
