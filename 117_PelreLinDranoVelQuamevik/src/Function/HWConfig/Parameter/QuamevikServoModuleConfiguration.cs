using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// The definition of one servo module parameter, read from the module's description file or
    /// from an uploaded configuration (where Default, Minimum, Maximum and Attribute are hex).
    /// Values are raw integers; their text is the decimal number, or hex for hex field types.
    /// </summary>
    public sealed class QuamevikServoModuleConfiguration
    {
        private const int READONLY = 0x0001;
        private const int HIDE = 0x0004;
        private const int RAM = 0x0008;
        private const int REBOOT = 0x0010;
        private const int SERVO_OFF = 0x0020;
        private const int SHARE = 0x0040;

        public string Id { get; private set; }
        public string Unit { get; private set; }
        public string Description { get; private set; }
        public long Default { get; private set; }
        public long Minimum { get; private set; }
        public long Maximum { get; private set; }
        public string DefaultValueText => ConvertToString(Default);
        public string MinimumText => ConvertToString(Minimum);
        public string MaximumText => ConvertToString(Maximum);
        public int Address { get; private set; }
        public string AddressText => "P" + Id;
        public FieldType FieldType { get; private set; }
        public string HlpLinkFileName { get; private set; }
        public int HlpLinkFilePage { get; private set; }
        public int FieldAttribute { get; private set; }
        /// <summary>The attribute bits: read only, hidden, RAM only, reboot, servo off, shared.</summary>
        public int Attribute { get; private set; }
        public bool IsHiddenParameter => FieldType == FieldType.HideMode || (Attribute & HIDE) != 0;
        public bool IsReadOnly => (Attribute & READONLY) != 0;
        public bool IsRam => (Attribute & RAM) != 0;
        public bool NeedReboot => (Attribute & REBOOT) != 0;
        public bool NeedServoOff => (Attribute & SERVO_OFF) != 0;
        public bool ShareType => (Attribute & SHARE) != 0;
        public Dictionary<string, object> ComboboxItem { get; private set; } = new Dictionary<string, object>();
        public string CheckboxName { get; private set; }

        private bool IsHex => FieldType.ToString().IndexOf("Hex", StringComparison.OrdinalIgnoreCase) >= 0;

        public string ConvertToString(long value)
        {
            return IsHex ? "0x" + value.ToString("X") : value.ToString(CultureInfo.InvariantCulture);
        }

        public string ConvertBufferValueToString(long value)
        {
            return ConvertToString(value);
        }

        /// <summary>The raw value of a text: "0x.." as hex, else a decimal integer.</summary>
        public long ParseStringValue(string valueString)
        {
            valueString = valueString.Trim();
            if (valueString.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(valueString.Substring(2), NumberStyles.HexNumber);
            return long.Parse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>As ParseStringValue, for the range check.</summary>
        public double ParseStringValueForVertify(string valueString)
        {
            return ParseStringValue(valueString);
        }

        /// <summary>The parameter item itemId of the group, from the description file.</summary>
        public static QuamevikServoModuleConfiguration ParserDdfXml(XElement source, string firmware, QuamevikServoModuleParameterGroup group, int itemId)
        {
            var configuration = Read(source, group, itemId, NumberStyles.Integer);
            configuration.HlpLinkFileName = (string)source.Attribute("HlpLinkFileName");
            configuration.HlpLinkFilePage = (int?)source.Attribute("HlpLinkFilePage") ?? 0;
            configuration.CheckboxName = (string)source.Attribute("CheckboxName");
            configuration.ComboboxItem = source.Elements("Item").ToDictionary(e => (string)e.Attribute("Name"), e => (object)(string)e.Attribute("Value"));
            return configuration;
        }

        /// <summary>The parameter item itemId of the group, from an uploaded configuration.</summary>
        public static QuamevikServoModuleConfiguration ParserUploadConfigurationsXml(XElement source, QuamevikServoModuleParameterGroup group, int itemId)
        {
            return Read(source, group, itemId, NumberStyles.HexNumber);
        }

        private static QuamevikServoModuleConfiguration Read(XElement source, QuamevikServoModuleParameterGroup group, int itemId, NumberStyles numbers)
        {
            long number(string name) => source.Attribute(name) == null ? 0 : long.Parse(source.Attribute(name).Value, numbers, CultureInfo.InvariantCulture);
            var fieldType = (string)source.Attribute("FieldType");
            return new QuamevikServoModuleConfiguration
            {
                Id = (string)source.Attribute("Id") ?? group?.Id + "-" + itemId.ToString("D3"),
                Description = (string)source.Attribute("Description"),
                Unit = (string)source.Attribute("Unit"),
                FieldType = fieldType == null ? default(FieldType) : (FieldType)Enum.Parse(typeof(FieldType), fieldType),
                FieldAttribute = (int)number("FieldAttribute"),
                Attribute = (int)number("Attribute"),
                Address = (int)(source.Attribute("Address") == null ? 0 : long.Parse(source.Attribute("Address").Value, NumberStyles.HexNumber)),
                Default = number("Default"),
                Minimum = number("Minimum"),
                Maximum = number("Maximum"),
            };
        }
    }
}
