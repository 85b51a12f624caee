namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Reflection;
    using UIFramework.Globalization;

    /// <summary>
    /// The static enum extensions.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Get the description of LanguageKeyAttribute.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Return the string.</returns>
        public static string ToLanguageKeyAttribute(this Enum value)
        {
            var attribute = value.GetType().GetMember(value.ToString());
            if (attribute.Length == 0)
            {
                return string.Empty;
            }

            // Throws when the member has no LanguageKeyAttribute. A value with no enum name, such
            // as a combined flag, returns empty.
            return attribute[0].GetCustomAttribute<LanguageKeyAttribute>().Description;
        }
    }
}
