/*
 * Gives the base language class its string lookup by building a ResourceManager over the resource
 * set that the assembly containing UnifiedLanguage embeds under the shared Localization name.
 */
using System.Resources;

using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.TextEditor.Resources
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
            // The base name must match the embedded resource path exactly, or string lookups will
            // find no resource set.
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
