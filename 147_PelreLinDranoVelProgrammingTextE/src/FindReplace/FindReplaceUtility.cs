/*
 * Lists the start index of each regex match of searchText in inputText. The search text is treated
 * as a pattern, not a literal, and null or empty search text gives an empty list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    public static class FindReplaceUtility
    {
        public static IEnumerable<int> FindAll(string inputText, string searchText)
        {
            var indexes = new List<int>();
            if (!string.IsNullOrEmpty(searchText))
            {
                Regex regex = new Regex(searchText);

                foreach (Match match in regex.Matches(inputText))
                    indexes.Add(match.Index);
            }
            return indexes;
        }
    }
}
