using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// The fixed description of one drive parameter (limits, default, address, attribute words),
    /// read from a "Param" element of the DDF or of the configuration the drive reports
    /// (SolradexCommunication.GetVisableConfiguration). Address and attribute words are hexadecimal
    /// with or without "0x"; limits and default are hexadecimal with "0x", else decimal.
    /// </summary>
    public sealed class SolradexConfiguration
    {
        /// <summary>Attribute bit: the parameter takes two words (32 bits).</summary>
        public const int TWO_WORD = 0x2000;
        /// <summary>Attribute bits: limits and default are unsigned.</summary>
        public const int UNSIGNED = 0xC000;
        /// <summary>Attribute bit: the minimum is unsigned.</summary>
        public const int UNSIGNED_MIN = 0x80;

        public string Id { get; internal set; }
        public int Idx { get; internal set; }
        public string Unit { get; internal set; }
        public string Description { get; internal set; }
        public int Default { get; internal set; }
        public int Minimum { get; internal set; }
        public int Maximum { get; internal set; }
        public int Address { get; internal set; }
        public int Attribute { get; internal set; }
        public int Attribute2 { get; internal set; }
        public FieldType FieldType { get; internal set; } = FieldType.Decimal;
        public ParameterType ParameterType { get; internal set; } = ParameterType.S16;
        public int Size { get; internal set; } = 2;
        public Dictionary<string, object> ComboboxItem { get; } = new Dictionary<string, object>();

        public bool IsTwoWord => (this.Attribute & TWO_WORD) != 0;
        public bool IsUnsigned => (this.Attribute & UNSIGNED) != 0;

        /// <summary>
        /// Id of a parameter from its address: group (high byte) and item (low byte / 2), e.g.
        /// 0x0226 gives "P2.019". Hidden groups (high byte above 0x80) count down from 0x100
        /// and take the group id the caller gives.
        /// </summary>
        public static string MakeId(string groupId, int address)
        {
            int section = (address >> 8) & 0xFF;
            int item = (address & 0xFF) / 2;
            string prefix = section < 0x80 ? "P" + section : groupId;
            return prefix + "." + item.ToString("D3");
        }

        /// <summary>The signed group number a parameter address belongs to: P groups 0.., hidden groups -1...</summary>
        public static int GroupNumber(int address)
        {
            int section = (address >> 8) & 0xFF;
            return section < 0x80 ? section : section - 0x100;
        }

        internal static int ParseNumber(string text, bool hexWithoutPrefix = false)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            text = text.Trim();
            bool negative = text.StartsWith("-");
            if (negative)
            {
                text = text.Substring(1);
            }

            long value;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            else if (hexWithoutPrefix || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                value = long.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return negative ? (int)-value : unchecked((int)value);
        }

        /// <summary>
        /// Reads one "Param" element. A single-word signed value is sign-extended from 16 bits,
        /// so "0xFFFF" as a signed minimum gives -1.
        /// </summary>
        public static SolradexConfiguration Parse(XElement source, string groupId, int itemIndex)
        {
            SolradexConfiguration configuration = new SolradexConfiguration();
            configuration.Idx = itemIndex;
            configuration.Description = (string)source.Attribute("Description") ?? string.Empty;
            configuration.Unit = (string)source.Attribute("Unit") ?? string.Empty;
            configuration.Attribute = ParseNumber((string)source.Attribute("Attribute"), true) & 0xFFFF;
            configuration.Attribute2 = ParseNumber((string)source.Attribute("Attribute2"), true) & 0xFFFF;
            configuration.Address = ParseNumber((string)source.Attribute("Address"), true);

            string fieldType = (string)source.Attribute("FieldType");
            if (fieldType != null && Enum.TryParse(fieldType, true, out FieldType parsedFieldType))
            {
                configuration.FieldType = parsedFieldType;
            }

            configuration.Size = configuration.IsTwoWord ? 4 : 2;
            configuration.ParameterType = configuration.IsTwoWord
                ? (configuration.IsUnsigned ? ParameterType.U32 : ParameterType.S32)
                : (configuration.IsUnsigned ? ParameterType.U16 : ParameterType.S16);

            configuration.Default = configuration.Normalize(ParseNumber((string)source.Attribute("Default")), configuration.IsUnsigned);
            configuration.Minimum = configuration.Normalize(ParseNumber((string)source.Attribute("Minimum")),
                configuration.IsUnsigned || (configuration.Attribute & UNSIGNED_MIN) != 0);
            configuration.Maximum = configuration.Normalize(ParseNumber((string)source.Attribute("Maximum")), configuration.IsUnsigned);

            string id = (string)source.Attribute("Id");
            configuration.Id = !string.IsNullOrEmpty(id) ? id : MakeId(groupId, configuration.Address);
            return configuration;
        }

        /// <summary>Cuts a raw value to the parameter's width and sign.</summary>
        public int Normalize(int raw, bool unsigned)
        {
            if (this.IsTwoWord)
            {
                return raw;
            }

            return unsigned ? raw & 0xFFFF : (short)(raw & 0xFFFF);
        }

        /// <summary>Text of a value: hexadecimal for bit-mapped parameters, else decimal.</summary>
        public string ToText(int value)
        {
            if (this.FieldType == FieldType.Bitmap || this.FieldType == FieldType.Hexadecimal)
            {
                return "0x" + (this.IsTwoWord ? value.ToString("X8") : (value & 0xFFFF).ToString("X4"));
            }

            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a value text as ToText writes it; false when it is no number.</summary>
        public bool TryParseText(string text, out int value)
        {
            value = 0;
            try
            {
                value = this.Normalize(ParseNumber(text), this.IsUnsigned);
                return !string.IsNullOrWhiteSpace(text);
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
