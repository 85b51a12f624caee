/*
 * Returns an enum value's DescriptionAttribute text, read by reflection from the field named after
 * the value, or the value's own name when that field has no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal static class ExtensionMethod
{
    public static string GetDescription(this Enum value)
    {
        FieldInfo field = value.GetType().GetField(value.ToString());
        DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
        string description = attributes.Length != 0 ? attributes[0].Description : value.ToString();
        return description;
    }
}
