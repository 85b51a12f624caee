/*
 * Gives LanguageResourceBase its localized string lookup through a ResourceManager that the
 * constructor builds.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK.Resource
{
    public class Language : LanguageResourceBase
    {
        /// <summary>
        /// Get string resource based on current UI culture
        /// </summary>
        ResourceManager stringResource;
        protected override ResourceManager StringResource
        {
            get { return this.stringResource; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private Language()
        {
            // Strings load from the named base resource in the assembly that defines
            // UnifiedLanguage, not from this module's assembly.
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
