using System.Globalization;

namespace Utils
{
    public static class LanguageChange
    {
        /// <summary>
        /// The culture name of a Windows language ID (1033 gives "en-US"); English when the ID is unknown.
        /// </summary>
        public static string GetLanguageStr(int languageSysID)
        {
            try
            {
                return new CultureInfo(languageSysID).Name;
            }
            catch (CultureNotFoundException)
            {
                return "en-US";
            }
        }
    }
}
