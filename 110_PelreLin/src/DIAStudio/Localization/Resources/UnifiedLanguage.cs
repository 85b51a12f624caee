using System.Resources;
using PelreLin.DIAStudio.UIFramework.Globalization;

namespace PelreLin.DIAStudio.Localization.Resources
{
    public class UnifiedLanguage : LanguageResourceBase
    {
        private ResourceManager stringResource;

        protected override ResourceManager StringResource => this.stringResource;

        private UnifiedLanguage()
        {
            // The base name must match the embedded Language resource's manifest name, or lookups
            // throw MissingManifestResourceException.
            this.stringResource = new ResourceManager("PelreLin.DIAStudio.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
