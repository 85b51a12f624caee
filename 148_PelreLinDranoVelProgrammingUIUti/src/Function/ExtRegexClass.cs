/*
 * Adds a string extension that prepares text for use inside a regular expression.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public static class ExtRegexClass
    {
        /// <summary>
        /// Escapes the characters for reg ex.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string EscapeCharactersForRegEx(this string input)
        {
            var escapeString = string.Empty;
            // When the conversion reports false, the input is returned unchanged.
            if (PelreLin.DranoVel.Programming.Utility.ExtensionMethod.StringExtension.TryConvertSpecialOperatorToEscapeOperator(input , out escapeString))
            {
                return escapeString;
            }

            return input;
        }
    }
}
