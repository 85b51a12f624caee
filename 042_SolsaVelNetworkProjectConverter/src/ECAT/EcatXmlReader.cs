/*
 * Reads the two XML files of an extracted project into typed objects. LoadNetwork and LoadTag
 * follow one path. They check the path and read the whole text. They rewrite type and assembly
 * names through ReplaceAssemblyAndNamespaceAndType so those names point at types in this assembly.
 * Then they deserialize with XmlDeserializer and cast the result. Path problems throw
 * ArgumentException, while any failure while reading, deserializing or casting returns null.
 */
using SolsaVel.Network.ProjectConverter.ECAT.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SolsaVel.Network.ProjectConverter.ECAT
{
    internal static class EcatXmlReader
    {
        internal static Struct.Network LoadNetwork(string ecatFilePath)
        {
            // A null or empty path and a missing file both throw before any reading, so these
            // cases never turn into a null result.
            if (string.IsNullOrEmpty(ecatFilePath))
            {
                throw new ArgumentException("File is empty.");
            }

            if (!File.Exists(ecatFilePath))
            {
                throw new ArgumentException("File does not exist");
            }

            // Any exception from here on is swallowed and the method returns null. This includes
            // an InvalidCastException when the root object is not a Struct.Network.
            try
            {
                var xml = File.ReadAllText(ecatFilePath);
                xml = ReplaceAssemblyAndNamespaceAndType(xml);

                using (var xmlDeserializerInstance = new XmlDeserializer())
                {
                    return (Struct.Network)xmlDeserializerInstance.DeserializeXmlString(xml);
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        internal static Dictionary<string, Struct.IOMappingInfo> LoadTag(string tagFilePath)
        {
            if (string.IsNullOrEmpty(tagFilePath))
            {
                throw new ArgumentException("File is empty.");
            }

            if (!File.Exists(tagFilePath))
            {
                throw new ArgumentException("File does not exist");
            }

            try
            {
                // Same pipeline as LoadNetwork; here the deserialized root must be a string-keyed
                // dictionary of IOMappingInfo.
                var xml = File.ReadAllText(tagFilePath);
                xml = ReplaceAssemblyAndNamespaceAndType(xml);

                using (var xmlDeserializerInstance = new XmlDeserializer())
                {
                    return (Dictionary<string, Struct.IOMappingInfo>)xmlDeserializerInstance.DeserializeXmlString(xml);
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Exact replacements run before the patterns, and each step works on the previous step's
        /// output. Reordering either list can therefore change which names get rewritten.
        /// </summary>
        private static string ReplaceAssemblyAndNamespaceAndType(string xml)
        {
            // === 字串完全對應取代 ===
            foreach (var (oldValue, newValue) in ReaplceStrings)
            {
                xml = xml.Replace(oldValue, newValue);
            }

            // === 字串規則表達式取代 ===
            foreach (var (pattern, replacement) in ReplacePatterns)
            {
                xml = Regex.Replace(xml, pattern, replacement);
            }

            return xml;
        }

        /// <summary>
        /// The first entry swaps a whole property tag so TypeInfo values point at this assembly's
        /// TypeInfo. The other two map two old namespaces onto the Struct namespace. Because these
        /// run first, the later TypeName pattern for the same old prefix only sees names outside
        /// those two namespaces.
        /// </summary>
        private static readonly List<(string oldValue, string newValue)> ReaplceStrings = new()
        {
            // === read from file 用 ECAT class property name => TypeInfo ===
            (@"<property name=""Value"" type=""Obledex.IO.TypeInfo"" assembly=""Obledex.General, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"">",
            @"<property name=""Value"" type=""SolsaVel.Network.ProjectConverter.ECAT.TypeInfo"" assembly=""SolsaVel.Network.ProjectConverter, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"">"),

            (@"EIPBuilder.NetworkNode", @"SolsaVel.Network.ProjectConverter.ECAT.Struct"),
            (@"EIPBuilder.Utility", @"SolsaVel.Network.ProjectConverter.ECAT.Struct")
        };

        /// <summary>
        /// Each pattern captures the opening property tag as $1 and rewrites only that element's
        /// text. [^&gt;]+ keeps a match inside one tag and [^&lt;]+ inside the element text. By
        /// default . does not cross line breaks, so the .*? patterns only match a tag and value on
        /// one line. For example, a TypeName of the old prefix plus Foo becomes the Struct
        /// namespace plus Foo, with + allowed for nested types. The Dictionary pattern keeps the
        /// key type as $2 and rewrites only the value type.
        /// </summary>
        private static readonly List<(string pattern, string replacement)> ReplacePatterns = new()
        {
            // ✅ 原本兩個 AssemblyName 區塊
            (@"(<property name=""AssemblyName"" type=""System\.String"" assembly=[^>]+>)ECAT Builder([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter$2"),

            (@"(<property name=""AssemblyName"" type=""System\.String"" assembly=[^>]+>)Obledex\.ESIPaser([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter$2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)EIPBuilder\.([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter.ECAT.$2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>.*?)ECAT Builder, ([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter, $2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)ECATBuilder\.([A-Za-z0-9_+]+)</property>",
            @"$1Obledex.PLC.Network.ProjectConverter.ECAT.Struct.$2</property>"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>.*?)Obledex\.General, ([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter, $2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)Obledex\.ESIPaser\.([^<]+</property>)",
            @"$1Obledex.PLC.Network.ProjectConverter.ECAT.Struct.ESIPaser.$2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)System\.Collections\.Generic\.List`1\[\[Obledex.ESIPaser\.([^,]+), Obledex.ESIPaser([^<]+</property>)",
            @"$1System.Collections.Generic.List`1[[SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser.$2, SolsaVel.Network.ProjectConverter$3"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)System\.Collections\.Generic\.List`1\[\[ECATBuilder\.([^<]+</property>)",
            @"$1System.Collections.Generic.List`1[[SolsaVel.Network.ProjectConverter.ECAT.Struct.$2"),

            (@"(<property name=""TypeName"" type=""System\.String"" assembly=[^>]+>)System\.Collections\.Generic\.Dictionary`2\[\[([^\]]+)\],\[ECATBuilder\.([^<]+</property>)",
            @"$1System.Collections.Generic.Dictionary`2[[$2],[SolsaVel.Network.ProjectConverter.ECAT.Struct.$3")
        };
    }
}
