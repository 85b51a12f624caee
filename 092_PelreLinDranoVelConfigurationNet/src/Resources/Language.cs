/*
 * Supplies the localization base class with a ResourceManager that reads the Language resources
 * from the assembly containing UnifiedLanguage. The constructor is private, so only code inside
 * this class can create instances.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Base.Resources
{
    public class Language : LanguageResourceBase
    {
        protected override ResourceManager StringResource { get { return stringResource; } }
        private ResourceManager stringResource;

        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(PelreLin.DranoVel.Localization.Resources.UnifiedLanguage).Assembly);
        }
    }
}
