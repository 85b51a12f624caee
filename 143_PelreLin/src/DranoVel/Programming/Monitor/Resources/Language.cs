/*
 * Gives LanguageResourceBase its localized strings through a ResourceManager over the Language
 * resource set in the assembly that defines UnifiedLanguage.
 */
using System.Reflection;
using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Monitor.Resources
{
    public class
        Language : LanguageResourceBase
    {
        protected override ResourceManager StringResource => stringResource;

        private ResourceManager stringResource;

        /// <summary>
        /// The constructor is private, so code outside this class cannot create instances with new.
        /// </summary>
        private Language()
        {
            stringResource =
                new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language",
                    typeof(UnifiedLanguage).Assembly);
        }
    }
}
