using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// Enum values and their display names: the Display attribute's name, taken from its resource
    /// type in the current culture; without one, the value's name.
    /// </summary>
    public static class EnumHelper<T>
    {
        public static T Parse(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static T[] GetValues()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        public static string GetDisplayValueWithCulture(T value)
        {
            string name = value.ToString();
            FieldInfo field = typeof(T).GetField(name);
            DisplayAttribute display = field?.GetCustomAttribute<DisplayAttribute>();
            if (display == null)
                return name;
            string text = null;
            try
            {
                text = display.GetName();
            }
            catch (InvalidOperationException)
            {
            }
            return string.IsNullOrEmpty(text) ? name : text;
        }

        public static string[] GetDisplayNamesWithCulture()
        {
            return GetValues().Select(GetDisplayValueWithCulture).ToArray();
        }
    }
}
