using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Utility.Pattern
{
    public static class RegexHelper
    {
        /// <summary>
        /// Generate a regex which matches whole string
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static Regex GenerateMatchWholeStringRegex(string pattern)
        {
            // Uses no RegexOptions, so the match is case-sensitive. A pattern with top-level
            // alternation must be parenthesised: a|b would become ^a|b$, which anchors only the
            // outer ends.
            return new Regex("^" + pattern + "$");
        }

        /// <summary>
        /// Generate a regex pattern which matches whole string
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static string GenerateMatchWholeStringRegexPattern(string pattern)
        {
            // Same alternation rule as above: wrap a|b in parentheses before calling.
            return "^" + pattern + "$";
        }

        /// <summary>
        /// Judge letters(upper case, lower, and underline are allowed), numbers.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsAlphabetDigit(string str)
        {
            return Regex.IsMatch(str, "^[a-zA-Z0-9_]+$", RegexOptions.IgnoreCase);
        }

        public static bool IsDigit(string str)
        {
            // Accepts ASCII digits only, and needs at least one. Null input throws.
            return Regex.IsMatch(str, @"^[0-9]+$", RegexOptions.IgnoreCase);
        }

        public static bool IsAlphabet(string str)
        {
            return Regex.IsMatch(str, "^[a-zA-Z_]+$", RegexOptions.IgnoreCase);
        }

    }
}
