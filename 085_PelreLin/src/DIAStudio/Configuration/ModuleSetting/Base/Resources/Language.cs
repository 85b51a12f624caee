/*
 * Gives the base class its string table: StringResource reads the shared Language resources from
 * the assembly that holds UnifiedLanguage.
 */
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DIAStudio.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Base.Resources
{
    public class Language : LanguageResourceBase
    {
        private ResourceManager stringResource = null;

        protected override ResourceManager StringResource => stringResource;

        /// <summary>
        /// The constructor is private, so no outside code can create an instance directly.
        /// </summary>
        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language",
                typeof(UnifiedLanguage).Assembly);
        }
    }
}
