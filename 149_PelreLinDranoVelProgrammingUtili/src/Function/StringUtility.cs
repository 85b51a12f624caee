namespace PelreLin.DranoVel.Programming.Utility.Function
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The static string utility.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Compare list whether are exactly.
        /// </summary>
        /// <param name="list1"> The list1. </param>
        /// <param name="list2"> The list2. </param>
        /// <returns>bool, true: match; false; not match.</returns>
        public static bool CompareStringList(List<string> list1, List<string> list2)
        {
            if (list1 == null || list2 == null)
            {
                return false;
            }

            // Order-sensitive, unlike ListUtility.CompareList.
            if (list1.Count != list2.Count)
            {
                return false;
            }

            return list1.SequenceEqual(list2);
        }

        /// <summary>
        ///  Examine whether the original string exist not word character tail and try to cut it down.
        /// </summary>
        /// <param name="original"> The original string. </param>
        /// <returns> Is not word character tail after cut down. </returns>
        public static bool TryCutNotWordTail(ref string original)
        {
            if (!string.IsNullOrWhiteSpace(original))
            {
                // Cuts at the first non-word character; returns false when the string starts with
                // one, since that would leave it empty.
                var match = Regex.Match(original, @"\W");
                if (match?.Success == true)
                {
                    var notWordStart = match.Index;
                    if (notWordStart > 0)
                    {
                        original = original.Substring(0, notWordStart);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Insert a new line character APR by setting the max length.
        /// </summary>
        /// <param name="subjectString">The string.</param>
        /// <param name="lineLength">The max length.</param>
        /// <returns>Return new string.</returns>
        public static string BreakLongString(string subjectString, int lineLength)
        {
            // The length check counts bytes in the system ANSI code page, while the break
            // positions count CJK characters as 2. The two measures can differ for other scripts.
            if (Encoding.Default.GetBytes(subjectString.ToString()).Length < lineLength)
            {
                return subjectString;
            }

            StringBuilder stringBuilder = new StringBuilder(subjectString);
            int p = 0;
            ArrayList indexList = buildInsertIndexList(subjectString, lineLength);

            for (int i = 0; i < indexList.Count; i++)
            {
                // Each inserted '\n' moves later positions right by one, and p makes up for this
                // offset.
                stringBuilder.Insert((int)indexList[i] + p, '\n');
                p++;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Preprocess escape.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>The preprocess escape.</returns>
        public static string PreProcessEscape(string field)
        {
            // CSV-style quoting: inner quotes are doubled, and the field is wrapped in quotes when
            // it holds a newline, a comma or a quote.
            if (field.IndexOf("\"") != -1)
            {
                field = field.Replace("\"", "\"\"");
            }

            if (HasNewLineChar(field) || field.IndexOf(",") != -1 || field.IndexOf("\"\"") != -1)
            {
                field = "\"" + field + "\"";
            }

            return field;
        }

        /// <summary>
        /// Check if the string has newline character.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>True: has newline character; false: has not newline character.</returns>
        private static bool HasNewLineChar(string text)
        {
            return (text.IndexOf("\r") != -1 || text.IndexOf("\n") != -1 || text.IndexOf("\r\n") != -1);
        }

        /// <summary>
        /// Check if the character is Chinese.
        /// </summary>
        /// <param name="c">The character.</param>
        /// <returns>True: is Chinese, false: not is Chinese.</returns>
        private static bool IsChinese(char c)
        {
            // Checks only the basic CJK ideograph block, U+4E00 to U+9FA5.
            return (int)c >= 0x4E00 && (int)c <= 0x9FA5;
        }

        private static ArrayList buildInsertIndexList(string str, int maxLen)
        {
            int tempLen = 0;
            ArrayList indexList = new ArrayList();
            // The count starts at index 1, so the first character is not counted. With maxLen 3
            // and "abcdef", a break goes before index 4.
            for (int i = 1; i < str.Length; i++)
            {
                if (IsChinese(str[i]))
                {
                    tempLen += 2;
                }
                else
                {
                    tempLen += 1;
                }

                if (tempLen > maxLen)
                {
                    tempLen = 0;
                    indexList.Add(i);
                }
            }

            return indexList;
        }
    }
}
