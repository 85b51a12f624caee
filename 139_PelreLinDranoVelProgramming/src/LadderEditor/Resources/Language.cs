/*
 * Supplies localized strings to the LanguageResourceBase machinery by overriding StringResource
 * with a ResourceManager. The ResourceManager reads the
 * "PelreLin.DranoVel.Localization.Resources.Language" base name from the assembly that defines
 * UnifiedLanguage.
 */
using System.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.LadderEditor.Resources
{
    public class Language : LanguageResourceBase
    {
        #region properties
        private System.Resources.ResourceManager stringResource = null;
        protected override ResourceManager StringResource
        {
            get
            {
                return this.stringResource;
            }
        }
        #endregion
        #region constructor
        /// <summary>
        /// The constructor is private, so outside code cannot create instances with new. The
        /// resource manager is created once per instance, here, and never replaced.
        /// </summary>
        private Language()
        {
            this.stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(PelreLin.DranoVel.Localization.Resources.UnifiedLanguage).Assembly);
        }

        #endregion
    }
}
