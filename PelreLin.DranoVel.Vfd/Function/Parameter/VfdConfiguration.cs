using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// The fixed description of one drive parameter (address, attribute word, limits, default,
    /// decimals), read from a "Param" element of the description file or of the configuration the
    /// drive reports (IVfdCommunication.GetConfiguration). Numbers are hexadecimal with "0x" or
    /// a trailing "H", else decimal; the attribute word is hexadecimal.
    /// </summary>
    public class VfdConfiguration
    {
        /// <summary>Attribute bit: the parameter is read-only.</summary>
        public const int READ_ONLY = 0x0002;
        /// <summary>Attribute bit: limits and default are signed.</summary>
        public const int SIGNED = 0x0008;
        /// <summary>Attribute bit: the parameter takes two words.</summary>
        public const int TWO_WORD = 0x0010;

        /// <summary>
        /// Groups and their configurations as the drive reported them, kept by culture, device id
        /// and firmware so that a group can be rebuilt without asking the drive again.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>>> TotalConfiguration { get; }
            = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>>>();

        /// <summary>
        /// Keeps a configuration read from the description file under its group (culture, device id,
        /// firmware), where VfdParameterGroup.DeepCopy and the setting's reload find it.
        /// </summary>
        public static void Register(string id, string firmware, VfdParameterGroup group, VfdConfiguration configuration)
        {
            string culture = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
            if (!TotalConfiguration.TryGetValue(culture, out var byId))
                TotalConfiguration[culture] = byId = new Dictionary<string, Dictionary<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>>();
            if (!byId.TryGetValue(id, out var byFirmware))
                byId[id] = byFirmware = new Dictionary<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>();
            if (!byFirmware.TryGetValue(firmware, out var groups))
                byFirmware[firmware] = groups = new Dictionary<VfdParameterGroup, List<VfdConfiguration>>();
            if (!groups.TryGetValue(group, out var list))
                groups[group] = list = new List<VfdConfiguration>();
            list.Add(configuration);
        }

        public string Id { get; set; }
        public int Index { get; set; }
        public string Description { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public int Address { get; set; }
        public int Attribute { get; set; }
        public long Default { get; set; }
        public long Minimum { get; set; }
        public long Maximum { get; set; }
        public int DotNumber { get; set; }
        public FieldType FieldType { get; set; } = FieldType.decimalData;
        /// <summary>A bit of a bit-mapped parent parameter (BitIndex is its bit).</summary>
        public bool IsBitParmeterChildren { get; set; }
        public int BitIndex { get; set; }
        public Dictionary<string, object> ComboboxItem { get; } = new Dictionary<string, object>();

        public bool IsReadOnly => (Attribute & READ_ONLY) != 0;
        public short FieldAttribute { get => unchecked((short)Attribute); set => Attribute = value & 0xFFFF; }
        public bool HasSignedBit => IsSigned;
        public bool IsSigned => (Attribute & SIGNED) != 0;
        public bool IsTwoWord => (Attribute & TWO_WORD) != 0;

        public static int ParseNumber(string text, bool hex = false)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            text = text.Trim();
            bool negative = text.StartsWith("-");
            if (negative)
                text = text.Substring(1);
            long value;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                value = long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            else if (text.EndsWith("H", StringComparison.OrdinalIgnoreCase))
                value = long.Parse(text.Substring(0, text.Length - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            else if (hex || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                value = long.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return negative ? (int)-value : unchecked((int)value);
        }

        /// <summary>Reads one "Param" (or "ParentParam") element; index is the item's place in its group.</summary>
        public static VfdConfiguration Parse(XElement source, int groupIndex, int index)
        {
            var configuration = new VfdConfiguration { Index = index };
            configuration.Description = (string)source.Attribute("Description") ?? (string)source.Attribute("Name") ?? string.Empty;
            configuration.Unit = (string)source.Attribute("Unit") ?? string.Empty;
            configuration.Attribute = ParseNumber((string)source.Attribute("Attribute"), true);
            string address = (string)source.Attribute("Address");
            configuration.Address = address != null ? ParseNumber(address, true) : (groupIndex << 8) | index;
            configuration.DotNumber = ParseNumber((string)source.Attribute("DotNumber"));
            if (Enum.TryParse((string)source.Attribute("FieldType"), true, out FieldType fieldType))
                configuration.FieldType = fieldType;
            else if (source.Name.LocalName == "ParentParam")
                configuration.FieldType = FieldType.BitParentParam;
            else if (configuration.DotNumber > 0)
                configuration.FieldType = FieldType.decimalDataWithDotNumber;
            configuration.IsBitParmeterChildren = source.Attribute("Bit") != null;
            configuration.BitIndex = ParseNumber((string)source.Attribute("Bit"));
            configuration.Default = configuration.Normalize(ParseNumber((string)source.Attribute("Default")));
            configuration.Minimum = configuration.Normalize(ParseNumber((string)source.Attribute("Minimum")));
            configuration.Maximum = configuration.Normalize(ParseNumber((string)source.Attribute("Maximum")));
            foreach (XElement item in source.Elements("Item"))
                configuration.ComboboxItem[(string)item.Attribute("Name") ?? item.Value] = ParseNumber((string)item.Attribute("Value"));
            configuration.Id = (string)source.Attribute("Id") ?? MakeId(configuration.Address);
            return configuration;
        }

        /// <summary>The id of the group's parameter at the index (empty when there is none).</summary>
        public static string SetIdFormat(VfdParameterGroup group, int index)
        {
            var parameters = group?.Parameters;
            return parameters != null && index >= 0 && index < parameters.Length ? parameters[index].Id : string.Empty;
        }

        /// <summary>Id of a parameter from its address: group (high byte) and item (low byte), e.g. 0x0A1F gives "10-31".</summary>
        public static string MakeId(int address)
        {
            return ((address >> 8) & 0xFF).ToString("00") + "-" + (address & 0xFF).ToString("00");
        }

        /// <summary>Cuts a raw value to the parameter's width and sign.</summary>
        public int Normalize(int raw)
        {
            if (IsTwoWord)
                return raw;
            return IsSigned ? (short)(raw & 0xFFFF) : raw & 0xFFFF;
        }

        /// <summary>Text of a value: decimals shift the point, hexadecimal types print in hex.</summary>
        public string ToText(long value)
        {
            switch (FieldType)
            {
                case FieldType.Hexadecimal:
                case FieldType.BitParentParam:
                    return "0x" + (IsTwoWord ? value.ToString("X8") : (value & 0xFFFF).ToString("X4"));
                case FieldType.Bit:
                    return ((value >> BitIndex) & 1).ToString(CultureInfo.InvariantCulture);
            }
            if (DotNumber > 0)
                return (value / Math.Pow(10, DotNumber)).ToString("F" + DotNumber, CultureInfo.InvariantCulture);
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a value text as ToText writes it; false when it is no number.</summary>
        public bool TryParseText(string text, out long value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            text = text.Trim();
            try
            {
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || text.EndsWith("H", StringComparison.OrdinalIgnoreCase))
                {
                    value = ParseNumber(text, true);
                    return true;
                }
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    return false;
                value = (long)Math.Round(number * Math.Pow(10, DotNumber));
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
