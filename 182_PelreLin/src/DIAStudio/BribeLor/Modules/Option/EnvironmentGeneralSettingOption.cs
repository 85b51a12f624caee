using System.Globalization;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DIAStudio.BribeLor.Modules.Option
{
    /// <summary>
    /// The applied Environment &gt; General settings, shared by the options page, the shell and the
    /// main window. Setting the language switches the application's language.
    /// </summary>
    public class EnvironmentGeneralSettingOption
    {
        private static readonly EnvironmentGeneralSettingOption instance = new EnvironmentGeneralSettingOption();
        private CultureInfo currentLanguage;

        public static EnvironmentGeneralSettingOption Instance()
        {
            return instance;
        }

        public CultureInfo CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                currentLanguage = value;
                UpdateLanguage();
            }
        }

        public int MaxTabWindowNumber { get; set; } = 20;

        public MainViewStatus ViewStatus { get; set; } = MainViewStatus.DXWindow;

        public bool IsProductRatingReminder { get; set; } = true;

        /// <summary>The number of document groups a split makes.</summary>
        public int DocumentGroupNumber { get; } = 2;

        /// <summary>Hands the chosen language to the language manager when it differs from the current one.</summary>
        public void UpdateLanguage()
        {
            if (currentLanguage != null && UIFrameworkManager.LanguageManager != null
                && UIFrameworkManager.LanguageManager.CurrentCulture?.Name != currentLanguage.Name)
            {
                UIFrameworkManager.LanguageManager.ChangeLanguage(currentLanguage.Name);
            }
        }
    }
}
