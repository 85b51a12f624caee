using System;
using System.Reflection;
using System.Xml.Serialization;

namespace EcEniEngine.Xml
{
    /// <summary>
    /// Converts between the values of an XML enumeration and the strings written for them in the XML file (their XmlEnum name, else the member name).
    /// </summary>
    public static class EnumHelper<T> where T : struct
    {
        public static T ParseValue(string value)
        {
            if (value != null)
            {
                foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (GetName(field) == value)
                        return (T)field.GetValue(null);
                }
            }
            return default(T);
        }

        public static string GetValue(T value)
        {
            FieldInfo field = typeof(T).GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field != null ? GetName(field) : null;
        }

        private static string GetName(FieldInfo field)
        {
            XmlEnumAttribute attr = (XmlEnumAttribute)Attribute.GetCustomAttribute(field, typeof(XmlEnumAttribute));
            return attr != null ? attr.Name : field.Name;
        }
    }
}
