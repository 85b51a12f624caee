/*
 * Supplies the CFC editor's localized strings to LanguageResourceBase through the StringResource
 * override. It is backed by a ResourceManager for the Language resources in the assembly that
 * defines UnifiedLanguage.
 */
namespace PelreLin.DranoVel.Programming.CFCEditor.Resources
{
    public class Language : PelreLin.DranoVel.UIFramework.Globalization.LanguageResourceBase
    {
        #region Instance

        /// <summary>
        /// Private, so instances can be created only from code inside this class.
        /// </summary>
        private Language()
        {
            this.stringResource = new System.Resources.ResourceManager( "PelreLin.DranoVel.Localization.Resources.Language", typeof( PelreLin.DranoVel.Localization.Resources.UnifiedLanguage ).Assembly );
        }

        #endregion

        #region Properties

        protected override System.Resources.ResourceManager StringResource
        {
            get { return this.stringResource; }
        }

        #endregion

        #region Fields

        private System.Resources.ResourceManager stringResource;

        #endregion
    }
}
