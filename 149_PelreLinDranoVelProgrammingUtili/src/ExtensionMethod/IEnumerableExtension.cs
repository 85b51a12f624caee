namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The static IEnumerable extensions
    /// </summary>
    public static class IEnumerableExtension
    {
        /// <summary>
        /// Transfers an IEnumerable set of strings into a single string resulting in each string being delimited by a newline character
        /// </summary>
        /// <param name="list">The IEnumerable.</param>
        /// <returns>Returns a string.</returns>
        public static string ToStringWithNewLine(this IEnumerable<string> list)
        {
            if (list != null)
            {
                // A null list gives an empty string; null elements become empty lines.
                return string.Join(Environment.NewLine, list);
            }
            
            return string.Empty;
        }
    }
}
