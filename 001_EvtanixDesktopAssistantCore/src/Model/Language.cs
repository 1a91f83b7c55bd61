/*
 * Represents a language by its ISO codes and names, with a static registry built once from the
 * neutral cultures .NET reports and keyed by three-letter code. An entry with empty codes stands
 * for the unspecified language, and every lookup returns null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Evtanix.DesktopAssistant.Core.Model
{
    public class Language
    {
        private static readonly Dictionary<string, Language> _all;

        public string ThowLetterIsoCode { get; }
        public string ThreeLetterIsoCode { get; }
        public string EnglishName { get; }
        public string NativeName { get; }

        /// <summary>
        /// Only the placeholder built by the parameterless constructor has an empty three-letter
        /// code.
        /// </summary>
        public bool IsUnspecified => ThreeLetterIsoCode == string.Empty;

        public static Language Unspecified => GetByThreeLetterIsoCode(string.Empty);

        public Language() : this(string.Empty, string.Empty, "Unspecified", "Unspecified") { }

        public Language(string ThowLetterIsoCode, string ThreeLetterIsoCode, string EnglishName, string NativeName)
        {
            this.ThowLetterIsoCode = ThowLetterIsoCode;
            this.ThreeLetterIsoCode = ThreeLetterIsoCode;
            this.EnglishName = EnglishName;
            this.NativeName = NativeName;
        }

        public override string ToString() => $"{EnglishName} ({ThreeLetterIsoCode})";

        public static IEnumerable<Language> All => _all.Values;

        static Language()
        {
            _all = new Dictionary<string, Language>();
            // The empty key holds the placeholder, which is how Unspecified resolves through the
            // normal lookup.
            _all[string.Empty] = new Language();
            // The invariant culture has an empty name and is skipped. Cultures sharing a
            // three-letter code overwrite one another, so the last one enumerated wins.
            foreach(var c in CultureInfo.GetCultures(CultureTypes.NeutralCultures).Where(c => !string.IsNullOrEmpty(c.Name)))
            {
                var l = c.ToLanguage();
                _all[l.ThreeLetterIsoCode] = l;
            }
        }

        public static Language GetByThreeLetterIsoCode(string IsoCode)
        {
            // A missing code leaves lang null. A null code makes the dictionary throw.
            _all.TryGetValue(IsoCode, out var lang);
            return lang;
        }

        public static Language GetByEnglishName(string EnglishName)
        {
            // Returns the first match in dictionary enumeration order, or null.
            return _all.Values.FirstOrDefault(lang => lang.EnglishName == EnglishName);
        }

        public static Language GetByNativeName(string NativeName)
        {
            return _all.Values.FirstOrDefault(lang => lang.NativeName == NativeName);
        }
    }
}
