/*
 * Extension checks on identifier strings: a length cap, and a validity test that combines a
 * leading-digit regex, a \w+ regex built by RegexHelper and two underscore rules.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.Pattern;

namespace PelreLin.DranoVel.Programming.Utility.StringPattern
{
    public static class IdentifierPattern
    {
        public static readonly string MultiLangIdentifierRegex = @"(_|\p{L})([\p{L}0-9]+_?)*(?<!_)";
        static readonly Regex multiReg = RegexHelper.GenerateMatchWholeStringRegex(@"\w+");
        static readonly Regex firstCharIsNumeric = new Regex("^[0-9]+");

        /// <summary>
        /// Null counts as under the limit; otherwise a 42-character string passes and a
        /// 43-character one fails.
        /// </summary>
        public static bool IsLengthUnderLimit(this string input)
        {
            if (input == null)
            {
                return true;
            }

            return input.Length <= 42;
        }
        static bool FirstCharIsNumeric(string name)
        {
            return firstCharIsNumeric.IsMatch(name);
        }

        /// <summary>
        /// Rejects null or empty input, a leading digit, input that multiReg does not match, a
        /// trailing underscore, or any doubled underscore; for example "_a1" passes, while "1a",
        /// "a_" and "a__b" fail.
        /// </summary>
        public static bool IsValidMultiLangIdentifier(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            if (FirstCharIsNumeric(input))
            {
                return false;
            }
            else
            {
                if (multiReg.IsMatch(input))
                {
                    if (IsUnderlineAtButton(input) || IsUnderlineContinuous(input))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
        private static bool IsUnderlineAtButton(string name)
        {
            return name.ElementAt(name.Length - 1) == '_';
        }

        private static bool IsUnderlineContinuous(string name)
        {
            // Any longer run such as "a___b" also contains "__" and so counts.
            return Regex.Matches(name, "__").Count > 0;
        }

    }
}
