/*
 * Supplies LanguageResourceBase with a ResourceManager over this assembly's Language resources.
 * The constructor is private, so instances come only from inside this class or through reflection.
 */
using System.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Vfd.Resources
{
    public class LanguageResource : LanguageResourceBase
    {
        private readonly ResourceManager stringResource;

        protected override ResourceManager StringResource
        {
            get { return this.stringResource; }
        }

        #region private method

        private LanguageResource()
        {
            this.stringResource = new ResourceManager(
                typeof(Resources.Language).FullName.ToString(), typeof(LanguageResource).Assembly);
        }
        #endregion private method
    }
}
