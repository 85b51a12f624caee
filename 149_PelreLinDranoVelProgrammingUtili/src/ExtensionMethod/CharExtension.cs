namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;

    /// <summary>
    /// The static char extensions
    /// </summary>
    public static class CharExtension
    {
        /// <summary>
        /// Comparison the char, ignore case.
        /// </summary>
        /// <param name="a">The char to be compared.</param>
        /// <param name="b">The char to be matched.</param>
        /// <returns>True: is equal; false: is not equal.</returns>
        public static bool EqualsIgnoreCase(this char a, char b)
        {
            // Ordinal comparison, whereas the string version uses the invariant culture.
            return string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
