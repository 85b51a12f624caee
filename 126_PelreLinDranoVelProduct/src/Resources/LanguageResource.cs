/*
 * Gives the shared language base class a ResourceManager over the Language resources in the
 * assembly that defines UnifiedLanguage.
 */
using System.Resources;

using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Resources
{
    public class LanguageResource : LanguageResourceBase
    {
        #region Fields

        /// <summary>
        /// ResourceManager of String Values 
        /// </summary>
        private ResourceManager stringResource;

        #endregion

        #region Properties
        protected override ResourceManager StringResource
        {
            get
            {
                return stringResource;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so only code inside this class can create instances; each instance builds its
        /// own manager.
        /// </summary>
        private LanguageResource()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language",
                typeof(UnifiedLanguage).Assembly);
        }

        #endregion
    }
}
