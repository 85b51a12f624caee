/*
 * Gives the base language class a ResourceManager over the Language string table in this assembly.
 * The private constructor blocks construction with new from outside.
 */
using System.Reflection;
using System.Resources;

namespace PelreLin.DranoVel.Product.Resources
{
    public class LanguageResource : UIFramework.Globalization.LanguageResourceBase
    {
        private ResourceManager stringResource;
        protected override ResourceManager StringResource { get { return stringResource; } }

        private LanguageResource()
        {
            stringResource = new ResourceManager(typeof(Motion.Resources.Language).FullName, typeof(LanguageResource).Assembly);
        }
    }
}
