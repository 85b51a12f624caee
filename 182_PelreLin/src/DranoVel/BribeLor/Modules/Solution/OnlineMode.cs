namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    using PelreLin.DranoVel.UIFramework.Globalization;

    /// <summary>
    /// Online action enum
    /// </summary>
    public enum OnlineMode
    {
        /// <summary>
        /// Upload user program
        /// </summary>
        [LanguageKey("Upload")]
        Upload,

        /// <summary>
        /// Download user program
        /// </summary>
        [LanguageKey("Download")]
        Download,
    }
}
