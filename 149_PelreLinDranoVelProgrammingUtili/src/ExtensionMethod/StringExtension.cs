namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The static string extensions.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Comparison the string, ignore case.
        /// </summary>
        /// <param name="a">The string to be compared.</param>
        /// <param name="b">The string to be matched.</param>
        /// <returns>True: is equal; false: is not equal.</returns>
        public static bool EqualsIgnoreCase(this string a, string b)
        {
            // Null-safe: two nulls are equal.
            return string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Trims any whitespace, including regular spaces, tabs, and new line characters.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>Return the string.</returns>
        public static string TrimAllSpace(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            return Regex.Replace(input, @"\s", string.Empty);
        }

        /// <summary>
        /// Converts a string into a list, where each element is a string split by a new line character.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>Return the list.</returns>
        public static List<string> ToStringListSplitByNewLine(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return new List<string>();
            }

            // "\r\n" is listed first so that a CRLF pair splits once and does not leave an empty
            // entry.
            return input.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
        }

        /// <summary>
        /// Verify string includes full width/Chinese word.
        /// </summary>
        /// <param name="values">The string to be verified.</param>
        /// <returns>Returns True if it does; otherwise, retunrs false.</returns>
        public static bool FullWidthWord(this string values)
        {
            bool isContainFullWidthWord = false;
            string pattern = @"^[\u4E00-\u9fa5]+$";
            foreach (var c in values)
            {
                // Returns true for the first character that is neither in the CJK block nor a code
                // point whose hex form has two digits (0x10 to 0xFF). Characters below 0x10, such
                // as a tab, therefore count as full-width.
                if (!Regex.IsMatch(c.ToString(), pattern) && string.Format("{0:X}", Convert.ToInt32(c)).Length != 2)
                {
                   isContainFullWidthWord = true;
                   break;
                }
            }

            return isContainFullWidthWord;
        }

        /// <summary>
        /// Replace at the specified index.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="index">The index.</param>
        /// <param name="length">The length.</param>
        /// <param name="replace">The replace string.</param>
        /// <returns>The replace string.</returns>
        public static string ReplaceAt(this string str, int index, int length, string replace)
        {
            // The length is clamped to the end of the string; an index past the end still throws.
            return str.Remove(index, Math.Min(length, str.Length - index)).Insert(index, replace);
        }

        /// <summary>
        /// 將字串中是否含有特殊運算子,如有則將該特殊運算子轉換。
        /// </summary>
        /// <param name="sourceString">The string.</param>
        /// <param name="convertString">Has special operator replace as conver string, else return sourceString</param>
        /// <returns>True:String contain special operator, False:String does not contain special operator(return sourceString)</returns>
        public static bool TryEscapeSpecialOperator(string sourceString, out string convertString)
        {
            bool isConvert = false;
            string resultString = sourceString;

            if (!string.IsNullOrEmpty(resultString))
            {
                // '&' must be replaced first, or the ampersands in the later entities would be
                // escaped again.
                resultString = resultString.Replace("&", "&amp;");
                resultString = resultString.Replace("'", "&apos;");
                resultString = resultString.Replace("\"", "&quot;");
                resultString = resultString.Replace(">", "&gt;");
                resultString = resultString.Replace("<", "&lt;");

                if (sourceString != resultString)
                {
                    isConvert = true;
                }
            }

            convertString = resultString;
            return isConvert;
        }

        /// <summary>
        /// 將字串中含有待轉換跳脫的特殊運算子,如有則將該特殊運算子轉換成跳脫特殊運算子，如無則不做任何動作。
        /// </summary>
        /// <param name="sourceString">The string.</param>
        /// <param name="convertString">has escape special operator replace as convert string, else return sourceString</param>
        /// <returns>True:String contain special operator, False:String does not contain special operator(return sourceString)</returns>
        public static bool TryConvertSpecialOperatorToEscapeOperator(string sourceString, out string convertString)
        {
            bool isConvert = false;
            string resultString = sourceString;

            if (!string.IsNullOrEmpty(resultString))
            {
                // The backslash is escaped first so that backslashes added by later replacements
                // are not doubled.
                resultString = resultString.Replace("\\", "\\\\");
                resultString = resultString.Replace("\"", "\\\"");
                resultString = resultString.Replace("`", "\\`");
                resultString = resultString.Replace("'", "\\'");
                resultString = resultString.Replace(">", "\\>");
                resultString = resultString.Replace("<", "\\<");
                resultString = resultString.Replace("&", "\\&");
                resultString = resultString.Replace("$", "\\$");
                resultString = resultString.Replace("*", "\\*");
                resultString = resultString.Replace("~", "\\~");
                resultString = resultString.Replace("^", "\\^");
                resultString = resultString.Replace("|", "\\|");
                resultString = resultString.Replace(":", "\\:");

                if (sourceString != resultString)
                {
                    isConvert = true;
                }
            }

            convertString = resultString;
            return isConvert;
        }

        /// <summary>
        /// Convert open/closing parenthesis to hexadecimal escape sequence.
        /// </summary>
        /// <param name="sText">The string.</param>
        /// <returns>Returns converted string.</returns>
        public static string EnOpenCloseChar(this string sText)
        {
            if (!string.IsNullOrEmpty(sText))
            {
                // The result is not reversible when the text already contains "$28" or a similar
                // sequence: DeOpenCloseChar will turn it into a bracket.
                sText = sText.Replace("(", "$28");
                sText = sText.Replace(")", "$29");
                sText = sText.Replace("[", "$5B");
                sText = sText.Replace("]", "$5D");
            }

            return sText;
        }

        /// <summary>
        /// Convert hexadecimal escape sequence to open/closing parenthesis.
        /// </summary>
        /// <param name="sText">The string.</param>
        /// <returns>Returns converted string.</returns>
        public static string DeOpenCloseChar(this string sText)
        {
            if (!string.IsNullOrEmpty(sText))
            {
                sText = sText.Replace("$28", "(");
                sText = sText.Replace("$29", ")");
                sText = sText.Replace("$5B", "[");
                sText = sText.Replace("$5D", "]");
            }

            return sText;
        }

        /// <summary>
        /// Escape string literal used in IECStringLiteral.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <returns>Converted std string.</returns>
        public static string GetIECStringLiteral(this string input)
        {
            var patten = @"[$""]";
            // Doubles '$' and turns '"' into '$"'.
            return Regex.Replace(input, patten, x => { return x.Value.Equals("$") ? "$$" : "$\""; });
        }

        /// <summary>
        /// Convert to original non-escape convention string, while there is no extra unregulated escape character occurs.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="nonEscapeCharacterString">Converted string</param>
        /// <returns>Can convert to original non-escape convention string</returns>
        public static bool TryConverterNonEscapeCharacter(this string input, out string nonEscapeCharacterString)
        {
            nonEscapeCharacterString = string.Empty;
            var patten = @"[$][$|""]";
            // Any '$' or '"' left after removing valid pairs means an unpaired escape, so the
            // input is rejected.
            var reminderString = Regex.Replace(input, patten, string.Empty);
            if (reminderString.Contains("$") || reminderString.Contains("\""))
            {
                return false;
            }

            nonEscapeCharacterString = Regex.Replace(input, patten, x => { return x.Value.Equals("$$") ? "$" : "\""; });

            return true;
        }
    }
}
