using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Resources
{
    /// <summary>
    /// The views' language resource: their keys (CONFIG_..., the tuning texts) are read from the
    /// shared Language resource set in the assembly that holds UnifiedLanguage.
    /// </summary>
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
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
