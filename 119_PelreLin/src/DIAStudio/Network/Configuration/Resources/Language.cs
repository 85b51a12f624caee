/*
 * Supplies the string table for localized text. The constructor builds a ResourceManager over the
 * resource set named PelreLin.DranoVel.Localization.Resources.Language in the assembly that
 * defines UnifiedLanguage. The overridden StringResource property hands that manager to the base
 * class.
 */
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Localization.Resources;
using System.Diagnostics.CodeAnalysis;

namespace PelreLin.DIAStudio.Network.Configuration.Resources
{
    /// <summary>
    /// Language resource.
    /// </summary>
    public class Language : LanguageResourceBase
    {
        protected override System.Resources.ResourceManager StringResource
        {
            get { return this.stringResource; }
        }

        #region Constructors

        /// <summary>
        /// Language constructor.
        /// </summary>
        private Language()
        {
            // The base name and the assembly must both match where the table is embedded, so
            // moving that resource means changing both arguments together.
            this.stringResource = new System.Resources.ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
         }
        #endregion Constructors

        #region Member Variables

        /// <summary>
        /// The string resource's name to value value.
        /// </summary>
        private System.Resources.ResourceManager stringResource;

        #endregion Member Variables
    }
}
