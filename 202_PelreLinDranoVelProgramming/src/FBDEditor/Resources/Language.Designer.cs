namespace PelreLin.DranoVel.Programming.FBDEditor.Resources
{
    using PelreLin.DranoVel.Localization.Resources;
    using PelreLin.DranoVel.UIFramework.Globalization;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Language : LanguageResourceBase
    {
        private System.Resources.ResourceManager stringResource;

        protected override System.Resources.ResourceManager StringResource
        {
            get
            {
                return stringResource;
            }
        }

        private Language()
        {
            stringResource = new
                System.Resources.ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }

    }
}
