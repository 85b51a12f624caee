/*
 * Supplies the base language class with a ResourceManager that reads the Language resources from
 * the assembly that contains UnifiedLanguage. The private constructor creates the manager once per
 * instance, and only code inside this class can call it.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Designer.Resources
{
    public class Language : LanguageResourceBase
    {
        #region Field
        private ResourceManager stringResource;
        #endregion

        #region Constructor

        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(PelreLin.DranoVel.Localization.Resources.UnifiedLanguage).Assembly);
        }
        #endregion

        #region Property
        protected override ResourceManager StringResource { get { return stringResource; } }
        #endregion
    }
}
