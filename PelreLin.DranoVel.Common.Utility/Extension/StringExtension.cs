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

        /// <summary>The enum member named by the text, else the first whose Description is the text; default when none (093).</summary>
        public static T GetEnumFromDescription<T>(this string text) where T : struct, Enum
        {
            if (Enum.IsDefined(typeof(T), text))
            {
                return (T)Enum.Parse(typeof(T), text);
            }
            foreach (T member in Enum.GetValues(typeof(T)))
            {
                if (((Enum)(object)member).GetDescription() == text)
                {
                    return member;
                }
            }
            return default(T);
        }
    }
}
