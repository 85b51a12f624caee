/*
 * Localized string resources for this module, pointing LanguageResourceBase at the Language
 * resources in the assembly that holds UnifiedLanguage.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Resources
{
    public class Language : LanguageResourceBase
    {
        private ResourceManager stringResource;
        protected override ResourceManager StringResource
        {
            get { return stringResource; }
        }

        /// <summary>
        /// Private, so code outside this class cannot create it with new.
        /// </summary>
        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
