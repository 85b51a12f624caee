/*
 * Splits a variable expression with one regex into a name body, an optional @ suffix, an optional
 * .digits part and a second optional @ suffix, storing the pieces in a new VariableNameUtils
 * instance; a separate helper replaces the first case-insensitive occurrence of a substring.
 */
using System;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Utility.Pattern
{
    public class VariableNameUtils
    {
        public string VariableName { get; set; } = string.Empty;

        public string NameBody { get; set; } = string.Empty;

        public string EpWordStr { get; set; } = string.Empty;

        public string EpBitStr { get; set; } = string.Empty;

        public string BitNum { get; set; } = string.Empty;

        public string UnmodifiedBody { get; set; } = string.Empty;

        public string NameBodyDev { get; set; } = string.Empty;

        public string ReplaceDevStr { get; set; } = string.Empty;

        public string SymbolName { get; set; } = string.Empty;

        public string DevUsedType { get; set; } = string.Empty;

        public static bool AnalysisVariableValidToken(string expression, out VariableNameUtils varNameUtils)
        {
            varNameUtils = null;
            // Null, empty, "???" and "..." are rejected before the regex runs, and varNameUtils
            // stays null.
            if (string.IsNullOrEmpty(expression) || expression.Equals("???") || expression.Equals("..."))
            {
                return false;
            }

            /* Test protocol by regex
             * 1.   Allows [ and ] which content could be alphabet digit or _
             * 2.   Allows @E or @F or @e or @f suffix.
             * 3.   Allows .number or .number@E / .number@e or .number@F / .number@f
             */
            String sExpression = @"^((?:[^@](?<!\.\d)|\[.*?\])+)(?:\@([EF|ef][\d]+))?(?:(?:\.([\d]+))(?:\@([EF|ef][\d]+))?)?$";
            // For "A.3" the lookbehind keeps the body from taking the digit after the dot, so
            // NameBody is "A" and ".3" fills group 3; "X@E5" gives NameBody "X" and group 2 "E5".
            Match match = Regex.Match(expression, sExpression);
            if (!match.Success)
            {
                return false;
            }
            varNameUtils = new VariableNameUtils();
            // Groups 2 to 4 are empty strings when their optional parts are absent; group 3 goes
            // to BitNum and group 4 to EpBitStr.
            varNameUtils.VariableName = match.Groups[0].Value;
            varNameUtils.NameBody = match.Groups[1].Value;
            varNameUtils.EpWordStr = match.Groups[2].Value;
            varNameUtils.BitNum = match.Groups[3].Value;
            varNameUtils.EpBitStr = match.Groups[4].Value;

            varNameUtils.UnmodifiedBody = varNameUtils.VariableName;
            // UnmodifiedBody is the text before the first @, so "X@E5" gives "X"; without an @ it
            // keeps the whole text.
            if (varNameUtils.VariableName.IndexOf("@") > 0)
            {
                varNameUtils.UnmodifiedBody = varNameUtils.VariableName.Substring(0, varNameUtils.VariableName.IndexOf("@"));
            }
            return true;
        }

        /// <summary>
        /// Replaces the first occurring substring.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="oldname">The old name.</param>
        /// <param name="newname">The new name.</param>
        /// <returns></returns>
        public static string ReplaceFirstOccurString(string expression, string oldname, string newname)
        {
            // Upper-casing is used only to find the index, and the kept text comes from the
            // original, so ("abcABC", "B", "x") gives "axcABC"; if oldname is absent, IndexOf
            // returns -1 and Substring throws ArgumentOutOfRangeException.
            string rtnString = expression.Substring(0, expression.ToUpper().IndexOf(oldname.ToUpper()));
            string endString = expression.Substring(expression.ToUpper().IndexOf(oldname.ToUpper()) + oldname.Length);
            rtnString += newname + endString;
            return rtnString;
        }
    }
}
