/*
 * Gives LanguageResourceBase its string table by overriding StringResource with a ResourceManager
 * built once in the private constructor.
 */
using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Resources
{
    public class Language : LanguageResourceBase
    {
        private ResourceManager stringResource;

        /// <summary>
        /// 語言資源檔(繼承自LanguageResourceBase)
        /// </summary>
        protected override ResourceManager StringResource
        {
            get
            {
                return stringResource;
            }
        }

        private Language()
        {
            // ResourceManager needs the full base name of the embedded resources;
            // typeof(UnifiedLanguage) is used only to find the assembly that holds them.
            stringResource = new ResourceManager(@"PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
