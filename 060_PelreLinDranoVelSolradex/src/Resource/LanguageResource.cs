/*
 * Supplies the base language-resource class with a ResourceManager for this assembly's Language
 * string table. The manager is built once in the private constructor and returned unchanged by the
 * StringResource override.
 */
using System.Resources;

namespace PelreLin.DranoVel.Solradex.Resource 
{
    /// <summary>
    /// 語系字串抓取
    /// </summary>
    public class LanguageResource : UIFramework.Globalization.LanguageResourceBase
    {
        private ResourceManager stringResource;

        protected override ResourceManager StringResource
        {
            get
            {
                return stringResource;
            }
        }

        private LanguageResource()
        {
            this.stringResource = new System.Resources.ResourceManager(typeof(Language).FullName.ToString(), typeof(LanguageResource).Assembly);
        }
    }
}
