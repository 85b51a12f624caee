namespace PelreLin.DranoVel.BribeLor.Modules.Option
{
    using PelreLin.DranoVel.UIFramework.Globalization;

    /// <summary>
    /// Application theme enum
    /// </summary>
    public enum AppTheme
    {
        /// <summary>
        /// Black theme
        /// </summary>
        [LanguageKey("THEME_BLACK")]
        ThemeBlack,

        /// <summary>
        /// White theme
        /// </summary>
        [LanguageKey("THEME_WHITE")]
        ThemeWhite,
    }
}
