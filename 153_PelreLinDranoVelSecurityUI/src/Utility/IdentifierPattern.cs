/*
 * String extensions for checking password input. IsLengthUnderLimit treats null as within the
 * limit and accepts up to 42 characters inclusive. IsValidPasswordIdentifier rejects null or empty
 * input and requires every character to be an ASCII letter, a digit or whitespace. For example,
 * "ab 1" passes and "a-b" fails.
 */
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public static class IdentifierPattern
    {
        private static readonly string PasswordRegex = "[a-zA-Z0-9\\s]";


        private static Regex GenerateMatchWholeStringRegex(string pattern)
        {
            // Anchoring one or more repeats of the pattern makes the whole string match it, so
            // "abc" matches [a-z] but "ab!" does not.
            return new Regex("^(?:" + pattern + ")+$");
        }

        public static bool IsLengthUnderLimit(this string input)
        {
            if (input == null)
            {
                return true;
            }
            return input.Length <= 42;
        }


        public static bool IsValidPasswordIdentifier(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            return GenerateMatchWholeStringRegex(PasswordRegex).IsMatch(input);
        }
    }
}
