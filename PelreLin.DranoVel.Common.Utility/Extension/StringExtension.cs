using System;

namespace PelreLin.DranoVel.Common.Utility.Extension
{
    public static class StringExtension
    {
        /// <summary>Whether the text holds the value, compared as the comparison says.</summary>
        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }
    }
}
