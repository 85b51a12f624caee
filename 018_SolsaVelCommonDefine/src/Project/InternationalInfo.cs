using SolsaVel.Define.Enum;
using Newtonsoft.Json;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// The language part of the environment settings: NewLanguage is the chosen one, OldLanguage
    /// the one in use, so the two differ while a language change is pending.
    /// </summary>
    public sealed partial class InternationalInfo
    {
        public InternationalInfo(bool b)
        {
            OldLanguage = NewLanguage = EnvironmentSettingLanguage.English;
        }

        [JsonConstructor]
        public InternationalInfo()
        {
        }

        public EnvironmentSettingLanguage OldLanguage { get; set; }

        public EnvironmentSettingLanguage NewLanguage { get; set; }

        /// <summary>
        /// The supported language of a culture name (zh-TW, zh-HK and zh-Hant: traditional Chinese,
        /// other zh: simplified Chinese, else English) and the culture that stands for it.
        /// </summary>
        public static void ConvertCultureNameToSupportedCultureInfo(string cultureName, out EnvironmentSettingLanguage supportedLanguage,
            out System.Globalization.CultureInfo supportedCultureInfo)
        {
            string name = cultureName ?? string.Empty;
            if (name.StartsWith("zh-TW") || name.StartsWith("zh-HK") || name.StartsWith("zh-MO") || name.StartsWith("zh-Hant"))
            {
                supportedLanguage = EnvironmentSettingLanguage.ChineseTraditional;
                supportedCultureInfo = new System.Globalization.CultureInfo("zh-TW");
            }
            else if (name.StartsWith("zh"))
            {
                supportedLanguage = EnvironmentSettingLanguage.ChineseSimplified;
                supportedCultureInfo = new System.Globalization.CultureInfo("zh-CN");
            }
            else
            {
                supportedLanguage = EnvironmentSettingLanguage.English;
                supportedCultureInfo = new System.Globalization.CultureInfo("en-US");
            }
        }
    }
}
