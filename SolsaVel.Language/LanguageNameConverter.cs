using System;
using System.Globalization;
using System.Linq;

namespace SolsaVel.Language
{
    /// <summary>
    /// Converts between the three-letter Windows language codes that the older project files
    /// store (ENU, CHT, CHS, ...) and .NET culture names (en-US, zh-TW, zh-CN, ...).
    /// </summary>
    public static class LanguageNameConverter
    {
        /// <summary>
        /// The culture name of a three-letter Windows language code (an ISO 639-2 code such as ENG
        /// is taken too); empty when no culture has it.
        /// </summary>
        public static string WindowsThreeLetterToCultureName(string threeLetterName)
        {
            if (string.IsNullOrWhiteSpace(threeLetterName))
            {
                return string.Empty;
            }
            var code = threeLetterName.Trim();
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            var culture = cultures.FirstOrDefault(x => string.Equals(x.ThreeLetterWindowsLanguageName, code, StringComparison.OrdinalIgnoreCase))
                ?? cultures.FirstOrDefault(x => string.Equals(x.ThreeLetterISOLanguageName, code, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(x.Name, CultureInfo.CreateSpecificCulture(x.TwoLetterISOLanguageName).Name, StringComparison.OrdinalIgnoreCase));
            return culture?.Name ?? string.Empty;
        }

        /// <summary>
        /// The three-letter Windows language code of a culture name; empty when the name is no
        /// culture.
        /// </summary>
        public static string CultureNameToWindowsThreeLetter(string cultureName)
        {
            try
            {
                return new CultureInfo(cultureName ?? string.Empty).ThreeLetterWindowsLanguageName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
