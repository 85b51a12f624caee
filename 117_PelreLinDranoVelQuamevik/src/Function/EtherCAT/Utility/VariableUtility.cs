/*
 * Turns a name into an underscore-joined form by mapping dashes, spaces and plus signs to
 * underscores and collapsing runs; null or empty input gives an empty string.
 */
using System;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility
{
    public static class VariableUtility
    {
        public static string NamingDashWhiteSpaceToUnderline(string name)
        {
            string r_name = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                r_name = name.Replace('-', '_').Replace(' ', '_').Replace('+', '_').Replace("__", "_");
                // The collapse is needed because the single pass above leaves runs: "a - b+c"
                // becomes "a__b_c" and then "a_b_c".
                r_name = System.Text.RegularExpressions.Regex.Replace(r_name, "_+", "_");
            }
            return r_name;
        }
    }

}
