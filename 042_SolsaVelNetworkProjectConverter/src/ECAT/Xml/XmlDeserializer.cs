using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace SolsaVel.Network.ProjectConverter.ECAT.Xml
{
    /// <summary>
    /// Reads the object files of the old builders: each value is an element with the attributes
    /// name, type and assembly; a simple value is the element's text, an object holds its
    /// members as child property elements, a list or dictionary holds its entries as child
    /// elements (a dictionary entry holds a Key and a Value property).
    /// </summary>
    public class XmlDeserializer : IDisposable
    {
        public object DeserializeXmlString(string xml)
        {
            return ReadValue(XDocument.Parse(xml).Root);
        }

        public void Dispose()
        {
        }

        private static object ReadValue(XElement element)
        {
            var type = FindType((string)element.Attribute("type"), (string)element.Attribute("assembly"));
            if (type == null || element.Attribute("null") != null)
            {
                return null;
            }

            if (!element.HasElements)
            {
                return ReadSimpleValue(type, element.Value);
            }

            var entries = element.Elements().SelectMany(e => e.Attribute("type") == null && e.HasElements ? e.Elements() : new[] { e }).ToList();

            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), entries.Count);
                for (int i = 0; i < entries.Count; i++)
                {
                    array.SetValue(ReadValue(entries[i]), i);
                }

                return array;
            }

            var instance = Activator.CreateInstance(type, true);

            if (instance is IDictionary dictionary)
            {
                foreach (var entry in entries)
                {
                    var key = entry.Elements().First(e => (string)e.Attribute("name") == "Key");
                    var value = entry.Elements().First(e => (string)e.Attribute("name") == "Value");
                    dictionary[ReadValue(key)] = ReadValue(value);
                }
            }
            else if (instance is IList list)
            {
                entries.ForEach(entry => list.Add(ReadValue(entry)));
            }
            else
            {
                foreach (var entry in entries)
                {
                    SetMember(instance, (string)entry.Attribute("name"), ReadValue(entry));
                }
            }

            return instance;
        }

        private static object ReadSimpleValue(Type type, string text)
        {
            if (type == typeof(string))
            {
                return text;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            if (type == typeof(Guid))
            {
                return new Guid(text);
            }

            if (type.IsPrimitive || type == typeof(decimal) || type == typeof(DateTime))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            return Activator.CreateInstance(type, true);
        }

        private static void SetMember(object instance, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(instance, value);
                    return;
                }

                var field = type.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(instance, value);
                    return;
                }
            }
        }

        private static Type FindType(string typeName, string assemblyName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var type = Type.GetType(typeName) ?? Type.GetType(typeName + ", " + assemblyName);
            if (type != null)
            {
                return type;
            }

            // A generic type names its arguments with their own assemblies; those that are
            // already loaded are found by name.
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }
    }
}
