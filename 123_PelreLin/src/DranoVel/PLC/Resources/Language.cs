/*
 * Localized string source whose StringResource is a ResourceManager for the base name
 * PelreLin.DranoVel.Localization.Resources.Language in the assembly that holds UnifiedLanguage;
 * the constructor is private.
 */
namespace PelreLin.DranoVel.Plc.Resources
{
    using PelreLin.DranoVel.Localization.Resources;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using System.Resources;

    public class Language : LanguageResourceBase
    {
        private ResourceManager stringResource;
        protected override ResourceManager StringResource
        {
            get
            {
                return stringResource;
            }
        }

        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
