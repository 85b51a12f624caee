/*
 * Holds one parameter entry: its type code, descriptor bits, limits, scaling, optional choice list
 * and current value. It converts values between raw bytes, typed numbers and display text.
 * DataType selects the branch in every conversion switch. Descriptor bit 0x4 sends GetDisplayValue
 * and SetValue through a scaling formula and its inverse. A non-empty ComboxItem overrides the
 * numeric paths for display and SetValue. Every property except Value and IsModified is marked
 * XmlIgnore, so a deserialized instance carries only those two.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    public class EdsParaItem
    {
        //eds file order
        [XmlIgnore]
        public uint Number { get; set; }

        [XmlIgnore]
        public uint Reserved { get; set; }

        [XmlIgnore]
        public uint LinkPathSize { get; set; }

        [XmlIgnore]
        public string LinkPath { get; set; }

        //Descriptor
        [XmlIgnore]
        public int Descriptor { get; set; }

        //DataType
        [XmlIgnore]
        public int DataType { get; set; }

        //Data_Size
        [XmlIgnore]
        public uint DataSize { get; set; }

        //Parameter Name
        [XmlIgnore]
        public string ParameterName { get; set; }

        //Units String
        [XmlIgnore]
        public string UnitString { get; set; }

        //HelpString
        [XmlIgnore]
        public string HelpString { get; set; }

        //Min value
        [XmlIgnore]
        public dynamic Min { get; set; }

        //max value
        [XmlIgnore]
        public dynamic Max { get; set; }

        //default values value
        [XmlIgnore]
        public dynamic Default { get; set; }

        //ScalingMultiplier
        [XmlIgnore]
        public uint ScalingMultiplier { get; set; }

        //Scalingdivisor
        [XmlIgnore]
        public uint ScalingDivider { get; set; }

        //ScalingBase
        [XmlIgnore]
        public uint ScalingBase { get; set; }

        //ScalingOffset
        [XmlIgnore]
        public int ScalingOffset { get; set; }

        //Precision
        [XmlIgnore]
        public uint Precision { get; set; }

        [XmlIgnore]
        public bool Error { get; set; }

        //current value
        public dynamic Value { get; set; }

        //is modified
        public bool IsModified { get; set; }

        /// <summary>
        /// Maps choice keys to labels. GetDisplayValue looks labels up by a uint key, and SetValue
        /// expects the key, not the label.
        /// </summary>
        [XmlIgnore]
        public Dictionary<uint, string> ComboxItem { get; set; }

        /// <summary>
        /// Only bit 0x10 of Descriptor decides the answer; other bits, including the 0x4 scaling
        /// bit, have no effect here.
        /// </summary>
        public bool IsReadOnly()
        {
            if ((Descriptor & 0x10) != 0)
                return true;

            return false;
        }

        //null or no item, no combox
        public bool HasCombobox()
        {
            // A null map and an empty map are treated alike. When this returns true,
            // GetDisplayMin, GetDisplayMax, GetDisplayValue and SetValue take the choice-list path
            // before any DataType handling.
            if ((ComboxItem == null) || (ComboxItem.Count == 0))
                return false;

            return true;
        }

        public string GetDefault()
        {
            // Goes through GetDisplayValue, so a choice list, scaling and Precision apply to
            // Default just as they do to the current value.
            return GetDisplayValue(Default);
        }

        /// <summary>
        /// Decodes bytes with BitConverter in the machine's byte order (little-endian on common
        /// platforms). The array must hold at least as many bytes as the code's width, or the read
        /// throws. The result is boxed as the matching CLR type, so 0xc3 gives a short, not an int.
        /// Unknown codes give null.
        /// </summary>
        public object ByteToValue(byte[] value)
        {
            switch (DataType)
            {
                case 0xc1:
                    // 0xc1, 0xc6 and 0xd1 all return the first byte as a byte; any further bytes
                    // are ignored.
                    return value[0];
                case 0xc2:
                    return (sbyte)value[0];
                case 0xc3:
                    return BitConverter.ToInt16(value, 0);
                case 0xc4:
                    return BitConverter.ToInt32(value, 0);
                case 0xc5:
                    return BitConverter.ToInt64(value, 0);
                case 0xc6:
                    return value[0];
                case 0xc7:
                    return BitConverter.ToUInt16(value, 0);
                case 0xc8:
                    return BitConverter.ToUInt32(value, 0);
                case 0xc9:
                    return BitConverter.ToUInt64(value, 0);
                case 0xd1:
                    return value[0];
                case 0xd2:
                    return BitConverter.ToUInt16(value, 0);
                case 0xd3:
                    return BitConverter.ToUInt32(value, 0);
                case 0xd4:
                    return BitConverter.ToUInt64(value, 0);
                case 0xd0:
                    // Decodes the whole array with Encoding.Default, whose code page depends on
                    // the runtime and system, so the same bytes can decode differently on another
                    // machine.
                    return System.Text.Encoding.Default.GetString(value);
                case 0xda:
                    // The first byte is a length prefix: {3, 0x41, 0x42, 0x43} decodes bytes 1 to
                    // 3 to "ABC". Trailing bytes beyond that length are ignored, and a prefix
                    // larger than the remaining array throws.
                    int length = value[0];
                    return System.Text.Encoding.Default.GetString(value, 1, length);
            }
            return null;
        }

        /// <summary>
        /// Casts the dynamic value to the code's width before BitConverter.GetBytes. The array
        /// length therefore matches what ByteToValue reads back: 1, 2, 4 or 8 bytes. Unknown codes
        /// return null.
        /// </summary>
        public byte[] ValueToByte(dynamic value)
        {
            switch (DataType)
            {
                case 0xc1:

                    // BitConverter.GetBytes(bool) yields one byte. A value equal to 0 writes 0,
                    // and anything else writes 1.
                    if (value == 0)
                        return BitConverter.GetBytes((bool)false);
                    else
                        return BitConverter.GetBytes((bool)true);

                case 0xc2:
                    // Casting through sbyte first keeps the two's-complement bit pattern, so -1 is
                    // written as 0xFF.
                    return new byte[] { (byte)(sbyte)value };

                case 0xc3:
                    return BitConverter.GetBytes((short)value);

                case 0xc4:
                    return BitConverter.GetBytes((int)value);

                case 0xc5:
                    return BitConverter.GetBytes((long)value);

                case 0xc6:
                    var dataByte = new byte[1];
                    dataByte[0] = (byte)value;
                    return dataByte;

                case 0xc7:
                    return BitConverter.GetBytes((ushort)value);

                case 0xc8:
                    return BitConverter.GetBytes((uint)value);

                case 0xc9:
                    return BitConverter.GetBytes((ulong)value);

                case 0xd1:
                    var dataByte1 = new byte[1];
                    dataByte1[0] = (byte)value;
                    return dataByte1;

                case 0xd2:
                    return BitConverter.GetBytes((ushort)value);

                case 0xd3:
                    return BitConverter.GetBytes((uint)value);

                case 0xd4:
                    return BitConverter.GetBytes((ulong)value);

                case 0xd0:
                    // A plain string is written with no length prefix or terminator. A null value
                    // becomes a single zero byte.
                    if (value != null)
                        return Encoding.Default.GetBytes((string)value);
                    else
                        return new byte[1];

                case 0xda:
                    // One length byte precedes the text, so "ABC" gives {3, 0x41, 0x42, 0x43}, the
                    // layout ByteToValue expects. A null value becomes two zero bytes, which
                    // ByteToValue reads back as an empty string because the length byte is 0.
                    if (value != null)
                    {
                        byte[] temp = Encoding.Default.GetBytes((string)value);
                        return new byte[] { (byte)temp.Length }.Concat(temp).ToArray();
                    }
                    else
                        return new byte[2];
            }
            return null;
        }

        public string GetDisplayMin()
        {
            // A choice-list parameter shows "-" for both limits; its choices come from ComboxItem
            // rather than Min and Max.
            if (HasCombobox())
                return "-";
            return GetDisplayValue(Min);
        }

        public string GetDisplayMax()
        {
            if (HasCombobox())
                return "-";
            return GetDisplayValue(Max);
        }

        /// <summary>
        /// Sets Min to the lowest value of the CLR type ByteToValue produces for the code, boxed as
        /// that type; 0xc1 gets the int 0. String codes and unknown codes leave Min untouched.
        /// </summary>
        public void SetDefaultMin()
        {
            switch (DataType)
            {
                case 0xc1:
                    Min = 0;
                    break;

                case 0xc2:
                    Min = (sbyte)-128;
                    break;

                case 0xc3:
                    Min = (short)-32768;
                    break;

                case 0xc4:
                    Min = (int)-2147483648;
                    break;

                case 0xc5:
                    Min = (long)-9223372036854775808;
                    break;

                case 0xc6:
                    Min = (byte)0;
                    break;

                case 0xc7:
                    Min = (ushort)0;
                    break;

                case 0xc8:
                    Min = (uint)0;
                    break;

                case 0xc9:
                    Min = (ulong)0;
                    break;

                case 0xd1:
                    Min = (byte)0;
                    break;

                case 0xd2:
                    Min = (ushort)0;
                    break;

                case 0xd3:
                    Min = (uint)0;
                    break;

                case 0xd4:
                    Min = (ulong)0;
                    break;
            }
        }

        /// <summary>
        /// Together with SetDefaultMin this spans the full range of the width, e.g. 0 to 65535 for
        /// 0xc7 and 0xd2. String codes and unknown codes leave Max untouched.
        /// </summary>
        public void SetDefaultMax()
        {
            switch (DataType)
            {
                case 0xc1:
                    Max = 1;
                    break;

                case 0xc2:
                    Max = (sbyte)127;
                    break;

                case 0xc3:
                    Max = (short)32767;
                    break;

                case 0xc4:
                    Max = (int)2147483647;
                    break;

                case 0xc5:
                    Max = (long)9223372036854775807;
                    break;

                case 0xc6:
                    Max = (byte)255;
                    break;

                case 0xc7:
                    Max = (ushort)65535;
                    break;

                case 0xc8:
                    Max = (uint)4294967295;
                    break;

                case 0xc9:
                    Max = (ulong)18446744073709551615;
                    break;

                case 0xd1:
                    Max = (byte)255;
                    break;

                case 0xd2:
                    Max = (ushort)65535;
                    break;

                case 0xd3:
                    Max = (uint)4294967295;
                    break;

                case 0xd4:
                    Max = (ulong)18446744073709551615;
                    break;
            }
        }

        /// <summary>
        /// Converts text into a boxed value of the type for DataType without changing Value. str
        /// must not be null. Bad text and out-of-range numbers throw (FormatException,
        /// OverflowException) rather than returning null. Null comes back only for unknown codes.
        /// </summary>
        public object ParseStringToValue(string str)
        {
            // Text starting with "0X", in any case, is taken as hex and its first two characters
            // are dropped. So the prefix has to come first: "10x" is not read as hex.
            if (str.ToUpperInvariant().StartsWith("0X", StringComparison.Ordinal))
            {
                str = str.Substring(2);
                switch (DataType)
                {
                    case 0xc1:
                        // Only the exact text "0" after the prefix gives 0. Any other text, even
                        // text that is not hex, gives 1, and both results are int.
                        if (str == "0")
                            return 0;
                        else
                            return 1;

                    case 0xc2:
                        // Hex parsing of a signed type reads the digits as a two's-complement
                        // pattern of that width: "0xFF" gives -1 for 0xc2, and "0xFFFF" gives -1
                        // for 0xc3.
                        return sbyte.Parse(str, NumberStyles.HexNumber);

                    case 0xc3:
                        return short.Parse(str, NumberStyles.HexNumber);

                    case 0xc4:
                        return int.Parse(str, NumberStyles.HexNumber);

                    case 0xc5:
                        return long.Parse(str, NumberStyles.HexNumber);

                    case 0xc6:
                        return byte.Parse(str, NumberStyles.HexNumber);

                    case 0xc7:
                        return ushort.Parse(str, NumberStyles.HexNumber);

                    case 0xc8:
                        return uint.Parse(str, NumberStyles.HexNumber);

                    case 0xc9:
                        return ulong.Parse(str, NumberStyles.HexNumber);

                    case 0xd1:
                        return byte.Parse(str, NumberStyles.HexNumber);

                    case 0xd2:
                        return ushort.Parse(str, NumberStyles.HexNumber);

                    case 0xd3:
                        return uint.Parse(str, NumberStyles.HexNumber);

                    case 0xd4:
                        return ulong.Parse(str, NumberStyles.HexNumber);

                    //string
                    case 0xd0:
                        // The prefix is still stripped for strings, so "0xABC" comes back as
                        // "ABC".
                        return str;

                    case 0xda:
                        return str;

                    default:
                        return null;
                }
            }

            // decimal.Parse uses the current culture, so with en-US "1,234.6" parses to 1234.6 and
            // rounds to 1235. 0xc1 and the string codes skip this step.
            switch (DataType)
            {
                case 0xc2:  //sbyte
                case 0xc3:
                case 0xc4:
                case 0xc5:
                case 0xc6:  //byte
                case 0xc7:
                case 0xc8:
                case 0xc9:

                case 0xd1:
                case 0xd2:
                case 0xd3:
                case 0xd4:
                    // Decimal text is first rounded through decimal, so "2.5" becomes 2 (banker's
                    // rounding) before the integer conversion. Decimal keeps enough significant
                    // digits for 32-bit and 64-bit values.
                    str = (Math.Round(decimal.Parse(str, NumberStyles.Float | NumberStyles.AllowThousands))).ToString();
                    break;
            }
            // Convert throws OverflowException when the rounded text is outside the width: "300"
            // fails for 0xc6, and "-1" fails for every unsigned code.
            switch (DataType)
            {
                case 0xc1:  //bool
                    // The text is compared as written, so "0.0" or "false" give 1; only "0" gives
                    // 0.
                    if (str == "0")
                        return 0;
                    else
                        return 1;

                case 0xc2:  //sbyte
                    return Convert.ToSByte(str);

                case 0xc3:  //short
                    return Convert.ToInt16(str);

                case 0xc4:  //int
                    return Convert.ToInt32(str);

                case 0xc5:  //long
                    return Convert.ToInt64(str);

                case 0xc6:  //byte
                    return Convert.ToByte(str);

                case 0xc7:  //ushort
                    return Convert.ToUInt16(str);

                case 0xc8:  //uint
                    return Convert.ToUInt32(str);

                case 0xc9:  //ulong
                    return Convert.ToUInt64(str);

                case 0xd1:  //byte
                    return Convert.ToByte(str);

                case 0xd2:  //ushort
                    return Convert.ToUInt16(str);

                case 0xd3:  //uint
                    return Convert.ToUInt32(str);

                case 0xd4:  //ulong
                    return Convert.ToUInt64(str);

                //string
                case 0xd0:
                    return str;

                case 0xda:
                    return str;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns a value of this parameter into text; GetDefault, GetDisplayMin and GetDisplayMax
        /// all route through it. A choice list takes priority over DataType. Otherwise numbers are
        /// scaled or formatted with Precision decimals, and strings are returned as they are.
        /// </summary>
        public string GetDisplayValue(dynamic value)
        {
            if (HasCombobox())
            {
                // The value must convert to uint for the lookup: with {0:"Off", 1:"On"}, the value
                // 1 shows "On". A key not in the map shows the label whose key equals Default
                // (value 5 with Default 0 shows "Off"), and otherwise Default's own text.
                var vv = (uint)value;
                if (ComboxItem.ContainsKey(vv))
                {
                    return ComboxItem[(uint)value];
                }
                else
                {
                    foreach (var item in ComboxItem)
                    {
                        if (Default == item.Key)
                        {
                            return item.Value;
                        }
                    }
                }
                return Default.ToString();
            }

            switch (DataType)
            {
                case 0xc1:  //bool
                case 0xc2:  //sbyte
                case 0xc3:  //short
                case 0xc4:  //int
                case 0xc5:  //long
                case 0xc6:  //byte
                case 0xc7:  //ushort
                case 0xc8:  //uint
                case 0xc9:  //ulong

                case 0xd1:  //byte
                case 0xd2:  //ushort
                case 0xd3:  //uint
                case 0xd4:  //ulong

                    // Bit 0x4 turns on scaling: shown = (value + ScalingOffset) *
                    // ScalingMultiplier * ScalingBase / ScalingDivider. Value 125 with offset 0,
                    // multiplier 1, base 1, divider 10 and Precision 1 shows "12.5". SetValue
                    // applies the inverse.
                    if ((Descriptor & 0x4) == 0x4)
                    {
                        // With a zero divider the formula is skipped, and the raw value falls
                        // through to plain ToString with no Precision.
                        if (ScalingDivider != 0)
                        {
                            var temp1 = ((double)value + ScalingOffset) * ScalingMultiplier * ScalingBase / (double)ScalingDivider;

                            if (Precision <= 5)
                                return temp1.ToString("f" + Precision);
                            else
                                return temp1.ToString("f" + Precision);
                        }
                    }
                    else
                    {
                        // Formats with Precision fixed decimals through dynamic dispatch, so an
                        // integer 5 with Precision 2 shows "5.00" using the current culture's
                        // decimal separator.
                        if (Precision <= 5)
                            return value.ToString("f" + Precision);
                        else
                            return value.ToString("f" + Precision);
                    }
                    return value.ToString();

                case 0xd0:  //string
                case 0xda:  //short string
                    // Strings pass through unchanged, and a null value returns null.
                    return ((String)value);
            }
            // Unknown codes show the current Value, not the argument.
            return Value.ToString();
        }

        /// <summary>
        /// Parses display text back into Value and reports success. It does not compare against Min
        /// or Max and does not set IsModified.
        /// </summary>
        public bool SetValue(string value)
        {
            // With a choice list the text must be the integer key, not the label. int.Parse throws
            // on anything else instead of returning false.
            if (HasCombobox())
            {
                Value = int.Parse(value);
                return true;
            }

            switch (DataType)
            {
                case 0xc1:  //bool
                case 0xc2:  //sbyte
                case 0xc3:  //short
                case 0xc4:  //int
                case 0xc5:  //long
                case 0xc6:  //byte
                case 0xc7:  //ushort
                case 0xc8:  //uint
                case 0xc9:  //ulong

                case 0xd1:  //byte
                case 0xd2:  //ushort
                case 0xd3:  //uint
                case 0xd4:  //ulong
                    if ((Descriptor & 0x4) == 0x4)
                    {
                        if (ScalingDivider == 0)
                            return false;
                        double parsed;
                        // double.TryParse uses the current culture, the same culture
                        // GetDisplayValue formats with.
                        if (!double.TryParse(value, out parsed))
                            return false;
                        // Inverse of the display formula: with divider 10, multiplier 1, base 1
                        // and offset 0, the text "12.5" gives 12.5 * 10 / 1 - 0 = 125.
                        double temp = parsed * ScalingDivider / (ScalingMultiplier * ScalingBase) - ScalingOffset;
                        // Truncating drops any fraction toward zero, and Value becomes a double
                        // whatever DataType says. ValueToByte then casts it to the declared width,
                        // so a value outside that width is narrowed or throws depending on the
                        // cast.
                        Value = Math.Truncate(temp);
                        return true;
                    }
                    else
                    {
                        try
                        {
                            // This path and the scaled branch above both return false on parse
                            // errors.
                            Value = Math.Truncate(double.Parse(value));
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }

                case 0xd0:  //string
                    // The text is stored as is. IsLengthCheckable reports these two codes, but
                    // SetValue itself checks no length.
                    Value = value;
                    return true;

                case 0xda:  //short string
                    Value = value;
                    return true;

                default:
                    break;
            }
            // Unknown codes leave Value unchanged and return false.
            return false;
        }

        /// <summary>
        /// True for the thirteen numeric codes, 0xc1 included. False for both string codes and for
        /// any unknown code.
        /// </summary>
        public bool IsComparableType()
        {
            switch (DataType)
            {
                case 0xc1:  //bool
                case 0xc2:  //sbyte
                case 0xc3:  //short
                case 0xc4:  //int
                case 0xc5:  //long
                case 0xc6:  //byte
                case 0xc7:  //ushort
                case 0xc8:  //uint
                case 0xc9:  //ulong

                case 0xd1:  //byte
                case 0xd2:  //ushort
                case 0xd3:  //uint
                case 0xd4:  //ulong
                    return true;

                case 0xd0:  //string
                case 0xda:  //short string
                    return false;
            }
            return false;
        }

        /// <summary>
        /// True only for 0xd0 and 0xda. It is the opposite of IsComparableType for every known
        /// code; unknown codes get false from both.
        /// </summary>
        public bool IsLengthCheckable()
        {
            switch (DataType)
            {
                case 0xc1:  //bool
                case 0xc2:  //sbyte
                case 0xc3:  //short
                case 0xc4:  //int
                case 0xc5:  //long
                case 0xc6:  //byte
                case 0xc7:  //ushort
                case 0xc8:  //uint
                case 0xc9:  //ulong

                case 0xd1:  //byte
                case 0xd2:  //ushort
                case 0xd3:  //uint
                case 0xd4:  //ulong
                    return false;

                case 0xd0:  //string
                case 0xda:  //short string
                    return true;
            }
            return false;
        }
    }
}
