/*
 * Gives LanguageResourceBase its string ResourceManager, which reads the Localization Language
 * resources from the assembly that contains UnifiedLanguage.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.IntelliSense.Resources
{
    public class Language : LanguageResourceBase
    {
        private ResourceManager stringResource = null;

        protected override ResourceManager StringResource
        {
            get
            {
                return this.stringResource;
            }
        }

        private Language()
        {
            // The base name must match an embedded resource in that assembly for lookups to
            // succeed.
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }

    }
}
