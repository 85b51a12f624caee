namespace SolsaVel.Language
{
    /// <summary>
    /// Texts looked up by their English wording among the messages.
    /// </summary>
    public static class LanguageDictionary
    {
        /// <summary>
        /// The message stored under the English text, else the given default.
        /// </summary>
        public static string GetTranslationElseUseDefault(string text, string defaultValue)
        {
            return Message.ResourceManager.GetString(text, Message.Culture) ?? defaultValue;
        }
    }
}
