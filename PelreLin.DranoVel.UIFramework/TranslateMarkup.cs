namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// Text of a language key, for code that sets its strings outside XAML.
    /// </summary>
    public static class TranslateMarkup
    {
        public static string TranslationString(string key)
        {
            return UIFrameworkManager.LanguageManager.GetString(key);
        }
    }
}
