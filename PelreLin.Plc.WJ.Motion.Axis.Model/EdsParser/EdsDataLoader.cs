using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PelreLin.Plc.WJ.Motion.Axis.Model.EdsParser
{
    /// <summary>
    /// Reads the objects that an EDS file lists under MandatoryObjects, OptionalObjects and
    /// ManufacturerObjects ("SupportedObjects=n", then "1=0x1000" ...), each with its sub-entries
    /// ("[1018sub1]").
    /// </summary>
    public class EdsDataLoader
    {
        private Dictionary<string, Dictionary<string, string>> _sections;

        public List<Parameter> ParameterList { get; } = new List<Parameter>();

        public void LoadObjectsFromFile(string fileName)
        {
            ParameterList.Clear();
            _sections = ReadSections(fileName);
            foreach (var listName in new[] { "MandatoryObjects", "OptionalObjects", "ManufacturerObjects" })
            {
                if (!uint.TryParse(Read(listName, "SupportedObjects"), out uint count))
                    continue;
                for (uint i = 1; i <= count; i++)
                {
                    ushort index = ParseNumber(Read(listName, i.ToString()));
                    string section = index.ToString("X4");
                    if (_sections.ContainsKey(section))
                        ParameterList.Add(LoadParameter(section, index, ushort.MaxValue));
                }
            }
        }

        private Parameter LoadParameter(string section, ushort index, ushort subIndex)
        {
            var param = new Parameter
            {
                Index = index,
                SubIndex = subIndex,
                ParameterName = Read(section, "ParameterName"),
                ObjectType = Read(section, "ObjectType"),
                AccessType = Read(section, "AccessType"),
                DefaultValue = Read(section, "DefaultValue"),
                EdsType = string.IsNullOrEmpty(Read(section, "DataType")) ? null : new EdsType(ParseNumber(Read(section, "DataType"))),
            };
            if (subIndex == ushort.MaxValue && ParseNumber(Read(section, "SubNumber")) > 0)
            {
                param.SubParameters = new List<Parameter>();
                for (ushort sub = 0; sub < 256; sub++)
                {
                    string subSection = section + "SUB" + sub.ToString("X");
                    if (_sections.ContainsKey(subSection))
                        param.SubParameters.Add(LoadParameter(subSection, index, sub));
                }
            }
            return param;
        }

        private string Read(string section, string key)
        {
            return _sections.TryGetValue(section.ToUpperInvariant(), out var values) && values.TryGetValue(key.ToUpperInvariant(), out string value)
                ? value : string.Empty;
        }

        /// <summary>
        /// "0x1A00" is hexadecimal, "12" decimal; text that is neither gives 0.
        /// </summary>
        private static ushort ParseNumber(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ushort.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ushort hex) ? hex : (ushort)0;
            return ushort.TryParse(text, out ushort value) ? value : (ushort)0;
        }

        private static Dictionary<string, Dictionary<string, string>> ReadSections(string fileName)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> current = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim().ToUpperInvariant();
                    if (!sections.TryGetValue(name, out current))
                        sections[name] = current = new Dictionary<string, string>();
                }
                else if (current != null && !line.StartsWith(";") && line.Contains("="))
                {
                    int i = line.IndexOf('=');
                    current[line.Substring(0, i).Trim().ToUpperInvariant()] = line.Substring(i + 1).Trim();
                }
            }
            return sections;
        }
    }
}
