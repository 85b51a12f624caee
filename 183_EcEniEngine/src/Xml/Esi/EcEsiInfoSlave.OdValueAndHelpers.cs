/*
 * Holds a CoE object dictionary value as raw bytes together with its declared data type, and
 * converts between those bytes and typed .NET values. The file also maps data type enums to and
 * from their ESI type name strings. Typed properties read and write RawValue directly. The wider
 * integer getters go through RawIntegerConvert, which pads or trims the bytes to the target width,
 * and the Set methods store a chosen number of low bytes. Value picks the typed getter from Type,
 * so Type must be set before a value reads back as anything but bytes. The enum and access-flag
 * helpers are switch tables with no shared state.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using DraneZa;
using System.Linq;
using System;
using System.Diagnostics;

////////////////////////////////////////////////////////////////////////////////
// CoE Application Objects (ref: CoE Interface Specification)                 //
////////////////////////////////////////////////////////////////////////////////
namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// The bytes are the only stored state, and every typed property reinterprets RawValue on each
    /// access. Writing through one property and reading through another therefore uses the same
    /// bytes, e.g. setting BooleanValue true and then reading Uint8Value gives 1.
    /// </summary>
    public class EcEsiOdValue
    {
        /// <summary>
        /// Integers and floats use BitConverter's host byte order, which puts the low byte first on
        /// little-endian machines. A null array reads back as each getter's fallback value.
        /// </summary>
        public byte[] RawValue { get; set; }
        public EcEsiOdDataType Type { get; set; }

        public bool BooleanValue
        {
            get
            {
                // Missing or empty bytes read as false. Any non-zero first byte reads as true, and
                // bytes after the first are ignored.
                if(RawValue == null || RawValue.Length == 0) return false;
                return (RawValue[0] != 0x00);
            }
            set
            {
                // A one-byte array is reused in place and any other length is replaced, so setting
                // a boolean on a four-byte value shrinks it to one byte.
                if(RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                RawValue[0] = (value ? (byte) 0x01 : (byte) 0x00);
            }
        }

        public string AsciiStringValue
        {
            get
            {
                // Null bytes read as an empty string rather than null, so Value and ToString do
                // not get null for visible strings.
                if (RawValue == null) return "";

                // ASCIIEncoding maps each byte above 0x7F to '?'. Embedded zero bytes come back as
                // NUL characters rather than ending the string.
                System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
                return ascii.GetString(RawValue);
            }
            set
            {
                // RawValue is left as it was whenever the assertion helper returns true for the
                // null check.
                if (DraneZa.Logger.InternalError.Assert(value != null,
                    "AsciiStringValue: value is null")) return;

                System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
                // Non-ASCII characters are stored as '?', one byte per character, with no
                // terminator.
                RawValue = ascii.GetBytes(value);
            }
        }

        public string UnicodeStringValue
        {
            get
            {
                if (RawValue == null) return "";

                // UnicodeEncoding's default form is little-endian UTF-16 with two bytes per
                // character. An odd trailing byte decodes to a replacement character.
                System.Text.UnicodeEncoding utf16 = new System.Text.UnicodeEncoding();
                return utf16.GetString(RawValue);
            }
            set
            {
                if (DraneZa.Logger.InternalError.Assert(value != null,
                    "UnicodeStringValue: value is null")) return;

                System.Text.UnicodeEncoding utf16 = new System.Text.UnicodeEncoding();
                // GetBytes writes no byte order mark, so "AB" becomes the four bytes 41 00 42 00.
                RawValue = utf16.GetBytes(value);
            }
        }

        public float Real32Value
        {
            get
            {
                // Only an exact four-byte buffer is read. Any other length, including eight bytes,
                // yields NaN rather than a narrowed value.
                if (RawValue == null || RawValue.Length != 4) return float.NaN;
                return BitConverter.ToSingle(RawValue, 0);
            }
            set
            {
                RawValue = System.BitConverter.GetBytes(value);
            }
        }

        public double Real64Value
        {
            get
            {
                // Requires exactly eight bytes, so a four-byte REAL buffer read here gives NaN.
                if (RawValue == null || RawValue.Length != 8) return double.NaN;
                return BitConverter.ToDouble(RawValue, 0);
            }
            set
            {
                RawValue = System.BitConverter.GetBytes(value);
            }
        }

        public byte Uint8Value
        {
            get
            {
                // 0xFF is the fallback for missing bytes and cannot be told apart from a stored
                // 0xFF. Longer buffers return only their first byte.
                if (RawValue == null || RawValue.Length < 1) return 0xFF;
                return RawValue[0];
            }
            set 
            {
                if(RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                RawValue[0] = value;
            }
        }

        public ushort Uint16Value
        {
            get
            {
                // Pads or trims RawValue to two bytes. For example, bytes 34 12 00 read as 0x1234
                // on a little-endian host, and a single byte 7F reads as 0x007F.
                byte[] temp = RawIntegerConvert(2, false);
                // This property and the wider unsigned ones have no setter, so values are stored
                // through SetUint.
                if (temp == null) return 0xFFFF;
                return System.BitConverter.ToUInt16(temp, 0); 
            }
        }

        public uint Uint32Value
        {
            get 
            {
                // A three-byte UNSIGNED24 value such as FE FF FF is zero-padded to FE FF FF 00 and
                // reads as 0x00FFFFFE.
                byte[] temp = RawIntegerConvert(4, false);
                if (temp == null) return uint.MaxValue;
                return BitConverter.ToUInt32(temp, 0);
            }
        }

        public ulong Uint64Value
        {
            get 
            {
                byte[] temp = RawIntegerConvert(8, false);
                if (temp == null) return ulong.MaxValue;
                return BitConverter.ToUInt64(temp, 0); 
            }
        }

        public sbyte Int8Value
        {
            get
            {
                // 0x7F is the fallback for missing bytes. Otherwise the first byte is read as
                // two's complement, so 0xFF reads as -1.
                if (RawValue == null || RawValue.Length < 1) return 0x7f;
                return (sbyte) RawValue[0];
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                // The cast keeps the two's complement bit pattern, so -1 is stored as 0xFF.
                RawValue[0] = (Byte) value;
            }
        }

        public short Int16Value
        {
            get
            {
                byte[] temp = RawIntegerConvert(2, true);
                // -1 is the fallback for missing bytes and matches a stored -1.
                if (temp == null) return -1;
                return BitConverter.ToInt16(temp, 0); 
            }
        }

        public int Int32Value
        {
            get 
            {
                // Sign extension happens in RawIntegerConvert, so a three-byte INTEGER24 value FE
                // FF FF becomes FE FF FF FF and reads as -2.
                byte[] temp = RawIntegerConvert(4, true);
                if (temp == null) return -1;
                return BitConverter.ToInt32(temp, 0); 
            }
        }

        public long Int64Value
        {
            get 
            {
                byte[] temp = RawIntegerConvert(8, true);
                if (temp == null) return -1;
                return BitConverter.ToInt64(temp, 0);     
            }
        }

        public object Value
        {
            get
            {
                // Odd-width integers are widened to the next .NET type: 24-bit to 32-bit, and 40-
                // to 56-bit to 64-bit. The two time types come back as 64-bit unsigned values. Bit
                // fields of one to eight bits read as a byte, and those of nine to sixteen bits
                // read as a ushort, without masking to their width.
                switch (Type)
                {
                    // Signed
                    case EcEsiOdDataType.EInteger8:
                        return Int8Value;
                    case EcEsiOdDataType.EInteger16:
                        return Int16Value;
                    case EcEsiOdDataType.EInteger24:
                    case EcEsiOdDataType.EInteger32:
                        return Int32Value;
                    case EcEsiOdDataType.EInteger40:
                    case EcEsiOdDataType.EInteger48:
                    case EcEsiOdDataType.EInteger56:
                    case EcEsiOdDataType.EInteger64:
                        return Int64Value;
                    // Unsigned
                    case EcEsiOdDataType.EUnsigned8:
                        return Uint8Value;
                    case EcEsiOdDataType.EUnsigned16:
                        return Uint16Value;
                    case EcEsiOdDataType.EUnsigned24:
                    case EcEsiOdDataType.EUnsigned32:
                        return Uint32Value;
                    case EcEsiOdDataType.EUnsigned40:
                    case EcEsiOdDataType.EUnsigned48:
                    case EcEsiOdDataType.EUnsigned56:
                    case EcEsiOdDataType.ETimeOfDay:
                    case EcEsiOdDataType.ETimeDifference:
                    case EcEsiOdDataType.EUnsigned64:
                        return Uint64Value;
                    // Float Types  
                    case EcEsiOdDataType.EReal32:
                        return Real32Value;
                    case EcEsiOdDataType.EReal64:
                        return Real64Value;
                    // Strings 
                    case EcEsiOdDataType.EVisibleString:
                        return AsciiStringValue;
                    case EcEsiOdDataType.EUnicodeString:
                        return UnicodeStringValue;
                    // Misc
                    case EcEsiOdDataType.EBoolean:
                    case EcEsiOdDataType.EBit:
                        return BooleanValue;
                    case EcEsiOdDataType.EByte:
                        return Uint8Value;
                    case EcEsiOdDataType.EWord:
                    case EcEsiOdDataType.EBit9:
                    case EcEsiOdDataType.EBit10:
                    case EcEsiOdDataType.EBit11:
                    case EcEsiOdDataType.EBit12:
                    case EcEsiOdDataType.EBit13:
                    case EcEsiOdDataType.EBit14:
                    case EcEsiOdDataType.EBit15:
                    case EcEsiOdDataType.EBit16:
                    case EcEsiOdDataType.EBitArr16:
                        return Uint16Value;
                    case EcEsiOdDataType.EDword:
                    case EcEsiOdDataType.EBitArr32:
                        return Uint32Value;
                    case EcEsiOdDataType.EBit1:
                    case EcEsiOdDataType.EBit2:
                    case EcEsiOdDataType.EBit3:
                    case EcEsiOdDataType.EBit4:
                    case EcEsiOdDataType.EBit5:
                    case EcEsiOdDataType.EBit6:
                    case EcEsiOdDataType.EBit7:
                    case EcEsiOdDataType.EBit8:
                    case EcEsiOdDataType.EBitArr8:
                        return Uint8Value;
                    // Octet strings, the array types, EUnknown and any other unlisted type return
                    // the byte array itself, not a copy.
                    default:
                        return RawValue;
                }
            }
        }

        public override string ToString()
        {
            // For the byte array case this yields the type name from object.ToString rather than
            // the bytes. An empty string comes back only when an unmatched type has null bytes.
            return Value != null ? Value.ToString() : "";
        }

        /// <summary>
        /// May return null if conversion is not possible (eg newIntLen > 8)
        /// </summary>
        private byte[] RawIntegerConvert(uint newIntLen, bool signedInt)
        {
            // Returns null for missing bytes or for a target wider than eight bytes, and the
            // callers turn that into their fallback values.
            if (RawValue == null || RawValue.Length < 1 || newIntLen > 8) return null;

            Byte[] retVal = new Byte[newIntLen];

            // The sign comes from the top bit of the last byte, the most significant one in
            // little-endian layout. For example, FE FF FF ends in 0xFF, so the buffer starts as
            // all 0xFF before the copy.
            if (signedInt && ((RawValue[RawValue.Length-1] & 0x80) != 0))
            {
                // Init with neg. sign extend value
                for (int i = 0; i < newIntLen; i++) retVal[i] = 0xff;
            }
            // Only the low bytes are copied. A longer source is truncated, e.g. 78 56 34 12 read
            // as two bytes gives 78 56. A shorter source keeps the pre-filled sign or zero bytes
            // above it.
            System.Buffer.BlockCopy(RawValue, 0, retVal, 0, Math.Min(RawValue.Length, (int) newIntLen));

            return retVal;
        }

        /// <summary>
        /// Returns false if conversion is not possible (eg newIntLen > 8)
        /// </summary>
        private bool RawIntegerConvert(byte[] buf, uint newIntLen)
        {
            // Rejects a source of zero or more than eight bytes and a width outside 1 to 8, and
            // leaves RawValue unchanged when it returns false.
            if ((buf == null || buf.Length < 1 || buf.Length > 8 || newIntLen < 1) || newIntLen > 8) return false;

            // A fresh array replaces RawValue, so references to the old array no longer follow
            // this value.
            RawValue = new Byte[newIntLen];
            // Bytes past the source length stay zero and are not sign-extended. For example, the
            // int overload of SetInt with -1 and width 8 stores FF FF FF FF 00 00 00 00.
            System.Buffer.BlockCopy(buf, 0, RawValue, 0, Math.Min(buf.Length, (int)newIntLen));

            return true;
        }

        public bool SetUint(ulong uintVal, uint byteLen)
        {
            // Keeps the low byteLen bytes on a little-endian host. For example, 0x12345678 with
            // width 3 stores 78 56 34 and drops 0x12 without any range check.
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(uint uintVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetInt(long intVal, uint byteLen)
        {
            // The long overload supplies eight bytes, so any width from 1 to 8 keeps the sign
            // bytes, e.g. -2 with width 3 stores FE FF FF.
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }

        public bool SetInt(int intVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }
    }

    /// <summary>
    /// Constants starts as an empty list, so entries can be added right after construction.
    /// </summary>
    public class EcEsiOdEnumDtor
    {
        public List<EcEsiOdEnumConstant> Constants { get; set; }

        public EcEsiOdEnumDtor()
        {
            Constants = new List<EcEsiOdEnumConstant>();
        }
    }

    public static class EcEsiOdDataTypeHelper
    {
        /// <summary>
        /// For string and array types, arrayMemberCnt sets the length written into the name; other
        /// types ignore it.
        /// </summary>
        public static string GetName(this EcEsiOdDataType input, int arrayMemberCnt = 0)
        {
            // Counts of zero or below are treated as one, so an octet string with count 0 is named
            // ARRAY [0..0] OF BYTE.
            if (arrayMemberCnt <= 1) arrayMemberCnt = 1;

            switch (input)
            {
                // Bits and bit strings
                case EcEsiOdDataType.EBoolean: return "BOOL";
                case EcEsiOdDataType.EBit: return "BIT";
                case EcEsiOdDataType.EByte: return "BYTE";
                case EcEsiOdDataType.EWord: return "WORD";
                case EcEsiOdDataType.EDword: return "DWORD";
                case EcEsiOdDataType.EBit1: return "BIT1";
                case EcEsiOdDataType.EBit2: return "BIT2";
                case EcEsiOdDataType.EBit3: return "BIT3";
                case EcEsiOdDataType.EBit4: return "BIT4";
                case EcEsiOdDataType.EBit5: return "BIT5";
                case EcEsiOdDataType.EBit6: return "BIT6";
                case EcEsiOdDataType.EBit7: return "BIT7";
                case EcEsiOdDataType.EBit8: return "BIT8";
                case EcEsiOdDataType.EBit9: return "BIT9";
                case EcEsiOdDataType.EBit10: return "BIT10";
                case EcEsiOdDataType.EBit11: return "BIT11";
                case EcEsiOdDataType.EBit12: return "BIT12";
                case EcEsiOdDataType.EBit13: return "BIT13";
                case EcEsiOdDataType.EBit14: return "BIT14";
                case EcEsiOdDataType.EBit15: return "BIT15";
                case EcEsiOdDataType.EBit16: return "BIT16";
                case EcEsiOdDataType.EBitArr8: return "BITARR8";
                case EcEsiOdDataType.EBitArr16: return "BITARR16";
                case EcEsiOdDataType.EBitArr32: return "BITARR32";

                // Signed Ints in various sizes
                case EcEsiOdDataType.EInteger8: return "SINT";
                case EcEsiOdDataType.EInteger16: return "INT";
                case EcEsiOdDataType.EInteger24: return "INT24";
                case EcEsiOdDataType.EInteger32: return "DINT";
                case EcEsiOdDataType.EInteger40: return "INT40";
                case EcEsiOdDataType.EInteger48: return "INT48";
                case EcEsiOdDataType.EInteger56: return "INT56";
                case EcEsiOdDataType.EInteger64: return "LINT";

                // Unsigned Ints in various sizes
                case EcEsiOdDataType.EUnsigned8: return "USINT";
                case EcEsiOdDataType.EUnsigned16: return "UINT";
                case EcEsiOdDataType.EUnsigned24: return "UINT24";
                case EcEsiOdDataType.EUnsigned32: return "UDINT";
                case EcEsiOdDataType.EUnsigned40: return "UINT40";
                case EcEsiOdDataType.EUnsigned48: return "UINT48";
                case EcEsiOdDataType.EUnsigned56: return "UINT56";
                case EcEsiOdDataType.EUnsigned64: return "ULINT";

                // Floats
                case EcEsiOdDataType.EReal32: return "REAL";
                case EcEsiOdDataType.EReal64: return "LREAL";

                // Strings and Arrays
                case EcEsiOdDataType.EVisibleString: return "STRING(" + arrayMemberCnt.ToString() + ")";
                // The upper index is the count minus one, so 4 members give ARRAY [0..3] OF BYTE.
                case EcEsiOdDataType.EOctetString: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF BYTE";
                case EcEsiOdDataType.EUnicodeString: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF UINT";
                case EcEsiOdDataType.EArrayOfInteger16: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF INT";
                case EcEsiOdDataType.EArrayOfInteger8: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF SINT";
                case EcEsiOdDataType.EArrayOfInteger32: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF DINT";
                case EcEsiOdDataType.EArrayOfUnsigned32: return "ARRAY [0.." + (arrayMemberCnt - 1).ToString() + "] OF UDINT";

                // Misc
                case EcEsiOdDataType.ETimeOfDay: return "TIME_OF_DAY";
                case EcEsiOdDataType.ETimeDifference: return "TIME_DIFFERENCE";

                // EUnknown and any value not listed above fall here.
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Reverses GetName for the names it produces, except that string and array lengths are not
        /// recovered.
        /// </summary>
        public static EcEsiOdDataType Parse(this EcEsiOdDataType input, string dtString)
        {
            // Null or empty input returns EUnknown when the assertion helper returns true for the
            // check.
            if (DraneZa.Logger.InternalError.Assert(!string.IsNullOrEmpty(dtString),
                "EcEniOdDataType.Parse: dtString is null or empty")) return EcEsiOdDataType.EUnknown;

            // Matching ignores case and outer whitespace, so " lreal " parses as EReal64. Fixed
            // names are tried first. Sized names are then recognised by prefix and suffix only, so
            // STRING(5) and STRING(80) both give EVisibleString, and array bounds are dropped.
            dtString = dtString.Trim().ToUpper();

            // Process DataTypes without size descriptions based on a dictionary lookup
            switch (dtString)
            {
                // Bits and bit strings
                case "BOOL": return EcEsiOdDataType.EBoolean;
                case "BIT": return EcEsiOdDataType.EBit;
                case "BYTE": return EcEsiOdDataType.EByte;
                case "WORD": return EcEsiOdDataType.EWord;
                case "DWORD": return EcEsiOdDataType.EDword;
                case "BIT1": return EcEsiOdDataType.EBit1;
                case "BIT2": return EcEsiOdDataType.EBit2;
                case "BIT3": return EcEsiOdDataType.EBit3;
                case "BIT4": return EcEsiOdDataType.EBit4;
                case "BIT5": return EcEsiOdDataType.EBit5;
                case "BIT6": return EcEsiOdDataType.EBit6;
                case "BIT7": return EcEsiOdDataType.EBit7;
                case "BIT8": return EcEsiOdDataType.EBit8;
                case "BIT9": return EcEsiOdDataType.EBit9;
                case "BIT10": return EcEsiOdDataType.EBit10;
                case "BIT11": return EcEsiOdDataType.EBit11;
                case "BIT12": return EcEsiOdDataType.EBit12;
                case "BIT13": return EcEsiOdDataType.EBit13;
                case "BIT14": return EcEsiOdDataType.EBit14;
                case "BIT15": return EcEsiOdDataType.EBit15;
                case "BIT16": return EcEsiOdDataType.EBit16;
                case "BITARR8": return EcEsiOdDataType.EBitArr8;
                case "BITARR16": return EcEsiOdDataType.EBitArr16;
                case "BITARR32": return EcEsiOdDataType.EBitArr32;

                // Signed Ints in various sizes
                case "SINT": return EcEsiOdDataType.EInteger8;
                case "INT": return EcEsiOdDataType.EInteger16;
                case "INT24": return EcEsiOdDataType.EInteger24;
                case "DINT": return EcEsiOdDataType.EInteger32;
                case "INT40": return EcEsiOdDataType.EInteger40;
                case "INT48": return EcEsiOdDataType.EInteger48;
                case "INT56": return EcEsiOdDataType.EInteger56;
                case "LINT": return EcEsiOdDataType.EInteger64;

                // Unsigned Ints in various sizes
                case "USINT": return EcEsiOdDataType.EUnsigned8;
                case "UINT": return EcEsiOdDataType.EUnsigned16;
                case "UINT24": return EcEsiOdDataType.EUnsigned24;
                case "UDINT": return EcEsiOdDataType.EUnsigned32;
                case "UINT40": return EcEsiOdDataType.EUnsigned40;
                case "UINT48": return EcEsiOdDataType.EUnsigned48;
                case "UINT56": return EcEsiOdDataType.EUnsigned56;
                case "ULINT": return EcEsiOdDataType.EUnsigned64;

                // Floats
                case "REAL": return EcEsiOdDataType.EReal32;
                case "LREAL": return EcEsiOdDataType.EReal64;

                // Misc
                case "TIME_OF_DAY": return EcEsiOdDataType.ETimeOfDay;
                case "TIME_DIFFERENCE": return EcEsiOdDataType.ETimeDifference;
            }

            // Check more complicated stuff
            if (dtString.StartsWith("STRING(")) return EcEsiOdDataType.EVisibleString;

            // DataBufferTypes
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF BYTE")) return EcEsiOdDataType.EOctetString;
            // USINT arrays map to the same type as BYTE arrays, so GetName writes them back as OF
            // BYTE. The space in "ARRAY [" is required, so ARRAY[0..3] OF BYTE ends as EUnknown.
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF USINT")) return EcEsiOdDataType.EOctetString;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UINT")) return EcEsiOdDataType.EUnicodeString;

            // Numeric array types
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF INT")) return EcEsiOdDataType.EArrayOfInteger16;
            // The leading "] " in each suffix stops OF UINT and OF SINT from matching OF INT, so
            // the order of these checks does not change the result.
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF SINT")) return EcEsiOdDataType.EArrayOfInteger8;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF DINT")) return EcEsiOdDataType.EArrayOfInteger32;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UDINT")) return EcEsiOdDataType.EArrayOfUnsigned32;

            // Unknown type
            return EcEsiOdDataType.EUnknown;
        }
    }

    public static class EcEsiOdAccessFlagsHelper
    {
        /// <summary>
        /// Any value other than the three listed gives "--".
        /// </summary>
        public static string GetName(this EcEsiOdAccessFlags input)
        {
            switch (input)
            {
                case EcEsiOdAccessFlags.EReadOnly: return "RO";
                case EcEsiOdAccessFlags.EWriteOnly: return "WO";
                case EcEsiOdAccessFlags.EReadWrite: return "RW";
                default: return "--";
            }
        }
    }
}
