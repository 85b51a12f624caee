/*
 * Reformats an initial value wrapped in square brackets into a bracketed list with each element on
 * its own line, restoring one trailing semicolon if the input ended with any. TryGetFormatText
 * trims the semicolons and checks the outer brackets, then GetArrayValue strips them and sends
 * parenthesised content to AddDerivedTypeArrayValue. That method splits the content with helpers
 * from the base parser. Input that is null, empty, not bracketed, holds inner square brackets or
 * has unbalanced parentheses comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Tag.Parser
{
    public class EcamInitialValueFormat : InitialValueParser
    {
        /// <summary>
        /// Formats an array's initial value
        /// </summary>
        /// <param name="value">Initial value to be formatted</param>
        /// <param name="formatText">Formatted value</param>
        public static bool TryGetFormatText(string value, out string formatText)
        {
            // The input is kept because value is trimmed below, and the false path must return the
            // untouched text.
            string originalValue = value;
            if (!string.IsNullOrEmpty(value))
            {
                bool isRemovedLastSemicolon = false;
                if (value.EndsWith(";"))
                {
                    isRemovedLastSemicolon = true;
                    // TrimEnd removes every trailing semicolon, but only one is added back, so
                    // "[...];;" comes out ending in a single ";".
                    value = value.TrimEnd(';');
                }
                if (HasSquareBracketsAtStartAndEnd(value))
                {
                    formatText = GetArrayValue(value);
                    formatText += isRemovedLastSemicolon ? ";" : "";
                    // True is returned whenever the outer square brackets are found, even when
                    // GetArrayValue hands the text back unchanged.
                    return true;
                }
            }
            formatText = originalValue;
            return false;
        }

        /// <summary>
        /// Get array's initial value
        /// </summary>
        private static string GetArrayValue(string value)
        {
            string tmpValue = RemoveSquareBracketsAtStartAndEnd(value);
            // Inner square brackets make the whole original value come back as written.
            if (ExistSquareBrackets(tmpValue))
            {
                return value;
            }
            // The second form accepts a repeat count before a parenthesised assignment, such as
            // "3(a:=1)".
            if (HasBracketsAtStartAndEnd(tmpValue)
                   || (Regex.Match(tmpValue, @"^[0-9]+\(").Success
                   && tmpValue.Contains(":=")))
            {
                List<string> newValue = AddDerivedTypeArrayValue(tmpValue, value);
                if (newValue == null)
                {
                    return value;
                }
                string text = string.Join(",\n", newValue.ToArray());
                text = "[" + text + "]";
                return text;
            }
            return value;
        }

        /// <summary>
        /// Convert Array's Value With Brackets To Array Value
        /// </summary>
        private static List<string> AddDerivedTypeArrayValue(string stringValue, string value)
        {
            List<string> elements = new List<string>();
            List<int> startIndexList = new List<int>();
            for (int startIndex = stringValue.IndexOf('('); startIndex > -1; startIndex = stringValue.IndexOf('(', startIndex + 1))
            {
                startIndexList.Add(startIndex);
            }
            List<int> bracketIndexList = new List<int>();
            for (int bracketIndex = stringValue.IndexOf(')'); bracketIndex > -1; bracketIndex = stringValue.IndexOf(')', bracketIndex + 1))
            {
                bracketIndexList.Add(bracketIndex);
            }
            // Only the counts of '(' and ')' are compared, not their order: "(a),(b" gives 2
            // against 1, so null is returned and GetArrayValue keeps the input.
            if(startIndexList.Count() == bracketIndexList.Count())
            {
                AddStringToArrayStringList(elements, startIndexList, bracketIndexList, stringValue);
            }
            else
            {
                return null;
            }
            List<string> list = new List<string>();
            RemoveBrackets(elements, list);
            return list;
        }
    }
}
