/*
 * Gives LanguageResourceBase a ResourceManager that reads the embedded "Language" resource set
 * from this assembly.
 */
using System.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Localization.Resources
{
    public class UnifiedLanguage : LanguageResourceBase
    {
        private ResourceManager stringResource;

        protected override ResourceManager StringResource => this.stringResource;

        private UnifiedLanguage()
        {
            // The base name must match the embedded resource's full name, or string lookups throw
            // MissingManifestResourceException.
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
