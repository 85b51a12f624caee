using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// Enum helpers: display names, fixed keywords (PrimaryKeyword) and parsing.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// A fixed text for an enum member that stays the same in every language.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public sealed class PrimaryKeywordAttribute : Attribute
        {
            public PrimaryKeywordAttribute(string keyword)
            {
                Keyword = keyword;
            }

            public string Keyword { get; }
        }

        private static FieldInfo GetField(System.Enum value)
        {
            return value.GetType().GetField(value.ToString());
        }

        public static List<T> GetEnumList<T>() where T : struct
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// The Display name of the member (read from its resource when it has one), else the member name.
        /// </summary>
        public static string GetDisplayName(this System.Enum value)
        {
            var display = GetField(value)?.GetCustomAttribute<DisplayAttribute>();
            return display?.GetName() ?? value.ToString();
        }

        /// <summary>
        /// The Description attribute's text of the member, else the member name.
        /// </summary>
        public static string GetDescription(this System.Enum value)
        {
            return GetField(value)?.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description ?? value.ToString();
        }

        /// <summary>
        /// The PrimaryKeyword of the member, else the member name.
        /// </summary>
        public static string GetPrimaryKeyword(this System.Enum value)
        {
            return GetField(value)?.GetCustomAttribute<PrimaryKeywordAttribute>()?.Keyword ?? value.ToString();
        }

        public static bool IsEnumPrimaryKeyword<T>(this string keyword) where T : struct
        {
            return GetEnumList<T>().Any(x => ((System.Enum)(object)x).GetPrimaryKeyword() == keyword);
        }

        /// <summary>
        /// The member whose PrimaryKeyword is the keyword; an unknown keyword throws ArgumentException.
        /// </summary>
        public static T GetEnumValueFromPrimaryKeyword<T>(this string keyword) where T : struct
        {
            foreach (var item in GetEnumList<T>())
            {
                if (((System.Enum)(object)item).GetPrimaryKeyword() == keyword)
                {
                    return item;
                }
            }
            throw new ArgumentException($"{keyword} is no primary keyword of {typeof(T).Name}");
        }

        /// <summary>
        /// Parses a member name or number, ignoring case.
        /// </summary>
        public static T ChangeToEnum<T>(this string value) where T : struct
        {
            return (T)System.Enum.Parse(typeof(T), value.Trim(), true);
        }

        /// <summary>
        /// The member with this number (an undefined number gives the number itself).
        /// </summary>
        public static T ChangeToEnum<T>(this ushort value) where T : struct
        {
            return (T)System.Enum.ToObject(typeof(T), value);
        }

        public static T ChangeToEnum<T>(this byte value) where T : struct
        {
            return (T)System.Enum.ToObject(typeof(T), value);
        }

        public static T ChangeToEnum<T>(this int value) where T : struct
        {
            return (T)System.Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// The member of T with the same number as this member of another enum.
        /// </summary>
        public static T ChangeToEnum<T>(this System.Enum value) where T : struct
        {
            return (T)System.Enum.ToObject(typeof(T), Convert.ToInt64(value));
        }

        /// <summary>
        /// The member whose PrimaryKeyword is the last four hex digits of the product code (e.g.
        /// "0001000000000401" or "0x0401" -> "0401"); an unknown code throws ArgumentException.
        /// </summary>
        public static T GetEnumValueFromProductCode<T>(this string productCode) where T : struct
        {
            var code = productCode.Trim();
            return code.Substring(Math.Max(0, code.Length - 4)).ToUpperInvariant().GetEnumValueFromPrimaryKeyword<T>();
        }

        /// <summary>
        /// The 16-digit product code of a member: its PrimaryKeyword (four hex digits) padded
        /// with zeros, the reverse of GetEnumValueFromProductCode (e.g. "0401" -> "0000000000000401").
        /// </summary>
        public static string GetProductCode(this System.Enum value)
        {
            return value.GetPrimaryKeyword().ToUpperInvariant().PadLeft(16, '0');
        }
    }
}
