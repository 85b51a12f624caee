using System;
using System.Linq;
using System.Text;
using System.Linq.Expressions;

using DraneZa.Logger;

namespace EcEniEngine
{
    /// <summary> Provides helper methods to convert CoE OD data types from and to their names </summary>
    /// <example>
    /// Parse an OD datatype:<code>
    /// String requestedName = "USINT";
    /// EcEniCoeOdDataType type = EcEniCoeOdDataType.EUnknown;
    /// if(type.Parse(requestedName) == EcEniCoeOdDataType.EUnsigned8)
    ///     Console.Write("USINT = 8-Bit unsigned integer");
    /// </code></example>
    public static class EcEniCoeOdDataTypeHelper
    {
        /// <summary> Returns a readable name of the OD data type </summary>
        /// <param name="input"> Data type that should be converted</param>
        /// <param name="arrayMemberCnt">Number of array members for string or array object (see below)</param>
        /// <returns>Characteristic name of type. E.g. "BOOL" for ECAT_OD_DATATYPE_BOOLEAN.</returns>
        /// <remarks>
        /// This method can be used for String and array objects. If the object is a STRING(x) or an array, the number of 
        /// characters or the array size needed to create the string.
        /// </remarks>
        public static string GetName(this EcEniCoeOdDataType input, int arrayMemberCnt = 0)
        {
            // The names here and the case labels in Parse must stay in step for a name to
            // round-trip.
            switch (input)
            {
                case EcEniCoeOdDataType.EBoolean:
                    return "BOOL";
                case EcEniCoeOdDataType.EBit:
                    return "BIT";
                case EcEniCoeOdDataType.EByte:
                    return "BYTE";
                case EcEniCoeOdDataType.EWord:
                    return "WORD";
                case EcEniCoeOdDataType.EDword:
                    return "DWORD";
                case EcEniCoeOdDataType.EBit1:
                    return "BIT1";
                case EcEniCoeOdDataType.EBit2:
                    return "BIT2";
                case EcEniCoeOdDataType.EBit3:
                    return "BIT3";
                case EcEniCoeOdDataType.EBit4:
                    return "BIT4";
                case EcEniCoeOdDataType.EBit5:
                    return "BIT5";
                case EcEniCoeOdDataType.EBit6:
                    return "BIT6";
                case EcEniCoeOdDataType.EBit7:
                    return "BIT7";
                case EcEniCoeOdDataType.EBit8:
                    return "BIT8";
                case EcEniCoeOdDataType.EBitArr8:
                    return "BITARR8";
                case EcEniCoeOdDataType.EBitArr16:
                    return "BITARR16";
                case EcEniCoeOdDataType.EBitArr32:
                    return "BITARR32";
                case EcEniCoeOdDataType.EInteger8:
                    return "SINT";
                case EcEniCoeOdDataType.EInteger16:
                    return "INT";
                case EcEniCoeOdDataType.EInteger24:
                    return "INT24";
                case EcEniCoeOdDataType.EInteger32:
                    return "DINT";
                case EcEniCoeOdDataType.EInteger40:
                    return "INT40";
                case EcEniCoeOdDataType.EInteger48:
                    return "INT48";
                case EcEniCoeOdDataType.EInteger56:
                    return "INT56";
                case EcEniCoeOdDataType.EInteger64:
                    return "LINT";
                case EcEniCoeOdDataType.EUnsigned8:
                    return "USINT";
                case EcEniCoeOdDataType.EUnsigned16:
                    return "UINT";
                case EcEniCoeOdDataType.EUnsigned24:
                    return "UINT24";
                case EcEniCoeOdDataType.EUnsigned32:
                    return "UDINT";
                case EcEniCoeOdDataType.EUnsigned40:
                    return "UINT40";
                case EcEniCoeOdDataType.EUnsigned48:
                    return "UINT48";
                case EcEniCoeOdDataType.EUnsigned56:
                    return "UINT56";
                case EcEniCoeOdDataType.EUnsigned64:
                    return "ULINT";
                case EcEniCoeOdDataType.EReal32:
                    return "REAL";
                case EcEniCoeOdDataType.EReal64:
                    return "LREAL";
                case EcEniCoeOdDataType.EVisibleString:
                    // For sized names arrayMemberCnt is the element count, and the upper bound is
                    // count - 1. A count of 4 gives "ARRAY [0..3] OF BYTE" or "STRING(4)". Parse
                    // accepts these forms back by prefix and suffix.
                    return "STRING(" + arrayMemberCnt + ")";
                case EcEniCoeOdDataType.EOctetString:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF BYTE";    // arraySize = Length
                case EcEniCoeOdDataType.EUnicodeString:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF UINT";
                case EcEniCoeOdDataType.EArrayOfInteger16:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF INT";
                case EcEniCoeOdDataType.EArrayOfInteger8:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF SINT";
                case EcEniCoeOdDataType.EArrayOfInteger32:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF DINT";
                case EcEniCoeOdDataType.EArrayOfUnsigned32:
                    return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF UDINT";
                case EcEniCoeOdDataType.ETimeOfDay:
                    return "TIME_OF_DAY";
                case EcEniCoeOdDataType.ETimeDifference:
                    return "TIME_DIFFERENCE";
                default:
                    return "Unknown";
            }
        }

        /// <summary> Returns the OD datatype from a string </summary>
        /// <param name="input">Not used</param>
        /// <param name="dtString">String represantation of OD Datatype. Characteristic name e.g. "USINT" for unsigned 8-Bit integer.</param>
        /// <returns>Datatype as enumerated value</returns>
        public static EcEniCoeOdDataType Parse(this EcEniCoeOdDataType input, string dtString)
        {
            // The early return is taken when Assert reports the check as failed, so a null or
            // empty name yields EUnknown instead of throwing at Trim.
            if (DraneZa.Logger.InternalError.Assert(!string.IsNullOrEmpty(dtString), "EcEniCoeOdDataType.Parse: dtString is null or empty"))
                return EcEniCoeOdDataType.EUnknown;

            // Trimming and upper-casing make the match case-insensitive and tolerant of
            // surrounding blanks, so " usint " parses as EUnsigned8. Every case label below must
            // stay upper case to match.
            dtString = dtString.Trim().ToUpper();
            switch(dtString)
            {
                case "BOOL": return EcEniCoeOdDataType.EBoolean;
                case "BIT": return EcEniCoeOdDataType.EBit;
                case "BYTE": return EcEniCoeOdDataType.EByte;
                case "WORD": return EcEniCoeOdDataType.EWord;
                case "DWORD": return EcEniCoeOdDataType.EDword;
                case "BIT1": return EcEniCoeOdDataType.EBit1;
                case "BIT2": return EcEniCoeOdDataType.EBit2;
                case "BIT3": return EcEniCoeOdDataType.EBit3;
                case "BIT4": return EcEniCoeOdDataType.EBit4;
                case "BIT5": return EcEniCoeOdDataType.EBit5;
                case "BIT6": return EcEniCoeOdDataType.EBit6;
                case "BIT7": return EcEniCoeOdDataType.EBit7;
                case "BIT8": return EcEniCoeOdDataType.EBit8;
                case "BITARR8": return EcEniCoeOdDataType.EBitArr8;
                case "BITARR16": return EcEniCoeOdDataType.EBitArr16;
                case "BITARR32": return EcEniCoeOdDataType.EBitArr32;
                case "SINT": return EcEniCoeOdDataType.EInteger8;
                case "INT": return EcEniCoeOdDataType.EInteger16;
                case "INT24": return EcEniCoeOdDataType.EInteger24;
                case "DINT": return EcEniCoeOdDataType.EInteger32;
                case "INT40": return EcEniCoeOdDataType.EInteger40;
                case "INT48": return EcEniCoeOdDataType.EInteger48;
                case "INT56": return EcEniCoeOdDataType.EInteger56;
                case "LINT": return EcEniCoeOdDataType.EInteger64;
                case "USINT": return EcEniCoeOdDataType.EUnsigned8;
                case "UINT": return EcEniCoeOdDataType.EUnsigned16;
                case "UINT24": return EcEniCoeOdDataType.EUnsigned24;
                case "UDINT": return EcEniCoeOdDataType.EUnsigned32;
                case "UINT40": return EcEniCoeOdDataType.EUnsigned40;
                case "UINT48": return EcEniCoeOdDataType.EUnsigned48;
                case "UINT56": return EcEniCoeOdDataType.EUnsigned56;
                case "ULINT": return EcEniCoeOdDataType.EUnsigned64;
                case "REAL": return EcEniCoeOdDataType.EReal32;
                case "LREAL": return EcEniCoeOdDataType.EReal64;
                case "TIME_OF_DAY": return EcEniCoeOdDataType.ETimeOfDay;
                case "TIME_DIFFERENCE": return EcEniCoeOdDataType.ETimeDifference;
                default:
                    {
                        // Sized names carry a variable count, so they cannot be exact case labels
                        // and are matched by prefix and suffix only. The count is not read back,
                        // so "ARRAY [0..9] OF INT" and "ARRAY [0..99] OF INT" both give
                        // EArrayOfInteger16. A caller needing the length must parse it separately.
                        if (dtString.StartsWith("STRING(")) return EcEniCoeOdDataType.EVisibleString;
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF BYTE")) return EcEniCoeOdDataType.EOctetString;
                        // The closing bracket and the space in each suffix keep the element names
                        // apart. "] OF INT" does not match a name ending in "] OF UINT" or "] OF
                        // DINT", so the order of these checks does not change the result.
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UINT")) return EcEniCoeOdDataType.EUnicodeString;
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF INT")) return EcEniCoeOdDataType.EArrayOfInteger16;
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF SINT")) return EcEniCoeOdDataType.EArrayOfInteger8;
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF DINT")) return EcEniCoeOdDataType.EArrayOfInteger32;
                        if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UDINT")) return EcEniCoeOdDataType.EArrayOfUnsigned32;
                        break;
                    }
            }

            // Reached for any name not listed, including ones GetName itself emits as "Unknown".
            return EcEniCoeOdDataType.EUnknown;
        }
    }


    /// <summary> Represents a CoE object value and provides utilities for parsing </summary>
    /// <remarks>
    /// It provides properties for all common data types.
    /// </remarks>
    /// <example>
    /// Create an Int32 value: <code>
    /// EcEniCoeOdValue id2000 = new EcEniCoeOdValue();
    /// id2000.SetInt(1234, 4);
    /// // id2000.Int32Value now reads 1234.
    /// id2000.SetInt(0x0002, 2);
    /// // id2000.Int32Value now reads 2, since only 2 bytes (Int16) are used.
    /// </code></example>
    public class EcEniCoeOdValue
    {

        /// <summary> Byte buffer that holds value </summary>
        public byte[] RawValue { get; set; }

        /// <summary> Datatype of the value </summary>
        public EcEniCoeOdDataType Type { get; set; }

        /// <summary> Parses value as boolean value </summary>
        public bool BooleanValue
        {
            get
            {
                // A missing or empty buffer reads as false. Otherwise only the first byte counts,
                // so any non-zero byte is true.
                if (RawValue == null || RawValue.Length == 0)
                    return false;

                return RawValue[0] != 0;
            }
            set
            {
                // An existing 1-byte array is reused in place, so other holders of the same array
                // see the change. Any other length is replaced by a fresh single byte.
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                RawValue[0] = value ? (byte)1 : (byte)0;
            }
        }
        /// <summary> Parses value as ascii string (STRING) </summary>
        public string AsciiStringValue
        {
            get
            {
                // A null buffer reads as an empty string, not null.
                if (RawValue == null)
                    return "";

                // ASCII decoding turns bytes above 0x7F into '?'. Setting and then reading back
                // non-ASCII text therefore does not round-trip.
                System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                return enc.GetString(RawValue);
            }
            set
            {
                // A null value is rejected and the existing RawValue is kept unchanged.
                if (DraneZa.Logger.InternalError.Assert(value != null, "AsciiStringValue: value is null"))
                {
                    return;
                }
                System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                RawValue = enc.GetBytes(value);
            }
        }

        /// <summary> Parses value as unicode string (utf16 WString) </summary>
        public string UnicodeStringValue
        {
            get
            {
                if (RawValue == null)
                    return "";
                // UnicodeEncoding with default settings is little-endian UTF-16 without a
                // byte-order mark, two bytes per character. "AB" is stored as {0x41, 0x00, 0x42,
                // 0x00}.
                System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding();
                return enc.GetString(RawValue);
            }
            set
            {
                if (DraneZa.Logger.InternalError.Assert(value != null, "UnicodeStringValue: value is null"))
                {
                    return;
                }

                System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding();
                RawValue = enc.GetBytes(value);
            }
        }

        /// <summary> Parses value as a Real32 (float) value </summary>
        public float Real32Value
        {
            get
            {
                // Only an exact 4-byte buffer is decoded; any other length, including 8, reads as
                // NaN.
                if (RawValue == null || RawValue.Length != 4)
                    return float.NaN;

                return BitConverter.ToSingle(RawValue, 0);
            }
            // The setter replaces RawValue with the 4 machine-order bytes of the float.
            set { RawValue = BitConverter.GetBytes(value); }
        }

        /// <summary> Parses value as a Real64 (double) value </summary>
        public double Real64Value
        {
            get
            {
                // Only an exact 8-byte buffer is decoded; a 4-byte REAL buffer reads as NaN here.
                if (RawValue == null || RawValue.Length != 8)
                    return double.NaN;

                return BitConverter.ToDouble(RawValue, 0);
            }
            set { RawValue = BitConverter.GetBytes(value); }
        }

        /// <summary> Parses value as unsigned 8 Bit integer </summary>
        public byte Uint8Value
        {
            get
            {
                // A longer buffer is accepted and only its first byte is read. An empty or missing
                // buffer reads as 0xFF.
                if (RawValue != null && RawValue.Length >= 1)
                    return RawValue[0];
                return 0xFF;
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                RawValue[0] = value;
            }
        }

        /// <summary> Parses value as unsigned 16 Bit integer </summary>
        public UInt16 Uint16Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(2, false);
                // A null result means there was no usable data, reported as all ones (0xFFFF),
                // which is also a valid stored value.
                if (bytes != null)
                    return BitConverter.ToUInt16(bytes, 0);
                else
                    return 0xFFFF;
            }
        }
        
        /// <summary> Parses value as unsigned 32 Bit integer </summary>
        public UInt32 Uint32Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(4, false);
                if (bytes != null)
                    return BitConverter.ToUInt32(bytes, 0);
                else
                    return 0xFFFFFFFF;

            }
        }

        /// <summary> Parses value as unsigned 64 Bit integer </summary>
        public UInt64 Uint64Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(8, false);
                if (bytes != null)
                    return BitConverter.ToUInt64(bytes, 0);
                else
                    return 0xFFFFFFFFFFFFFFFF;
            }
        }

        /// <summary> Parses value as signed 8 Bit integer </summary>
        public sbyte Int8Value
        {
            get
            {
                // The byte is reinterpreted as two's complement, so 0xFF reads as -1. A missing
                // buffer reads as sbyte.MaxValue (127).
                if (RawValue != null && RawValue.Length >= 1)
                    return(sbyte) RawValue[0];
                return sbyte.MaxValue;
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];

                // The cast keeps the bit pattern, so -1 is stored as 0xFF.
                RawValue[0] = (byte) value;
            }
        }
        
        /// <summary> Parses value as signed 16 Bit integer </summary>
        public Int16 Int16Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(2, true);
                // Missing data reads as -1, which cannot be told apart from a stored -1.
                if (bytes != null)
                    return BitConverter.ToInt16(bytes, 0);
                else
                    return -1;
            }
        }

        /// <summary> Parses value as signed 32 Bit integer </summary>
        public Int32 Int32Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(4, true);
                if (bytes != null)
                    return BitConverter.ToInt32(bytes, 0);
                else
                    return -1;
            }
        }
        
        /// <summary> Parses value as signed 64 Bit integer </summary>
        public Int64 Int64Value
        {
            get
            {
                byte[] bytes = RawIntegerConvert(8, true);
                if (bytes != null)
                    return BitConverter.ToInt64(bytes, 0);
                else
                    return -1;
            }
        }

        /// <summary> Represents any value as a (boxed) object of the underlying value type. </summary>
        public object Value
        {
            get
            {
                switch (Type)
                {
                    case EcEniCoeOdDataType.EInteger8: return Int8Value;
                    case EcEniCoeOdDataType.EInteger16: return Int16Value;
                    // 24-bit values are widened to Int32 through RawIntegerConvert's sign
                    // extension. A 3-byte {0xFF, 0xFF, 0xFF} reads as -1.
                    case EcEniCoeOdDataType.EInteger24: return Int32Value;
                    case EcEniCoeOdDataType.EInteger32: return Int32Value;
                    // The 40-, 48- and 56-bit widths are read as 64-bit values in the same way.
                    // Unsigned ones are zero-padded instead.
                    case EcEniCoeOdDataType.EInteger40: return Int64Value;
                    case EcEniCoeOdDataType.EInteger48: return Int64Value;
                    case EcEniCoeOdDataType.EInteger56: return Int64Value;
                    case EcEniCoeOdDataType.EInteger64: return Int64Value;
                    case EcEniCoeOdDataType.EUnsigned8: return Uint8Value;
                    case EcEniCoeOdDataType.EUnsigned16: return Uint16Value;
                    case EcEniCoeOdDataType.EUnsigned24: return Uint32Value;
                    case EcEniCoeOdDataType.EUnsigned32: return Uint32Value;
                    case EcEniCoeOdDataType.EUnsigned40: return Uint64Value;
                    case EcEniCoeOdDataType.EUnsigned48: return Uint64Value;
                    case EcEniCoeOdDataType.EUnsigned56: return Uint64Value;
                    case EcEniCoeOdDataType.EUnsigned64: return Uint64Value;
                    case EcEniCoeOdDataType.EReal32: return Real32Value;
                    case EcEniCoeOdDataType.EReal64: return Real64Value;
                    case EcEniCoeOdDataType.EVisibleString: return AsciiStringValue;
                    case EcEniCoeOdDataType.EUnicodeString: return UnicodeStringValue;
                    case EcEniCoeOdDataType.EBoolean: return BooleanValue;
                    case EcEniCoeOdDataType.EByte: return Uint8Value;
                    case EcEniCoeOdDataType.EWord: return Uint16Value;
                    case EcEniCoeOdDataType.EDword: return Uint32Value;
                    case EcEniCoeOdDataType.EBit: return BooleanValue;
                    case EcEniCoeOdDataType.EBit1: return Uint8Value;
                    case EcEniCoeOdDataType.EBit2: return Uint8Value;
                    case EcEniCoeOdDataType.EBit3: return Uint8Value;
                    case EcEniCoeOdDataType.EBit4: return Uint8Value;
                    case EcEniCoeOdDataType.EBit5: return Uint8Value;
                    case EcEniCoeOdDataType.EBit6: return Uint8Value;
                    case EcEniCoeOdDataType.EBit7: return Uint8Value;
                    case EcEniCoeOdDataType.EBit8: return Uint8Value;
                    case EcEniCoeOdDataType.EBitArr8: return Uint8Value;
                    case EcEniCoeOdDataType.EBitArr16: return Uint16Value;
                    case EcEniCoeOdDataType.EBitArr32: return Uint32Value;
                    case EcEniCoeOdDataType.ETimeOfDay: return Uint64Value;
                    case EcEniCoeOdDataType.ETimeDifference: return Uint64Value;
                    // Types without a scalar mapping, such as octet strings and the array types,
                    // return the raw byte array itself rather than a copy.
                    default: return RawValue;
                }
            }
        }

        /// <summary> Returns a string representation of the value </summary>
        /// <returns>Value as string. Will be "" for invalid value</returns>
        public override string ToString()
        {
            // This is reached only when the raw-array fallback has a null RawValue; the other
            // branches return non-null values or strings.
            if (Value == null)
                return "";
            
            // For the raw-array fallback this gives the array type name, not the byte contents.
            return Value.ToString();        // Return the object as a string
        }

        /// <summary> Returns a byte array of the integer value - the sign is removed </summary>
        /// <param name="newIntLen">1 to 8 byte length</param>
        /// <param name="signedInt">true for a signed integer (only array content is affected non-zero content)</param>
        /// <returns>Byte array in minimal length. Content is padded with zeros, if the value does not match the required length.</returns>
        private byte[] RawIntegerConvert(uint newIntLen, bool signedInt)
        {
            // A missing or empty buffer, or a target wider than a ulong, yields null. The typed
            // getters then fall back to their fixed error values.
            if (RawValue == null || RawValue.Length < 1 || newIntLen > (uint) sizeof(ulong))
                return null;

            // Sign/Pad to length
            byte[] dest = new byte[newIntLen];

            // The sign is taken from the top bit of the last raw byte, the most significant one in
            // little-endian order. Pre-filling with 0xFF sign-extends a short negative value. For
            // example, raw {0xFE} read as Int16 becomes {0xFE, 0xFF}, which is -2. Unsigned reads
            // skip this and pad with zeros, which gives 254.
            if(signedInt && ((RawValue[RawValue.Length-1] & 0x80) != 0))
                for (int i = 0; i < newIntLen; i++)
                    dest[i] = 0xff;

            // Copy minimum length
            Buffer.BlockCopy(RawValue, 0, dest, 0, Math.Min(RawValue.Length, (int)newIntLen));
            // When the raw buffer is longer than the target, only its first newIntLen bytes are
            // kept, the low-order ones. Raw {0x34, 0x12, 0x01} read as Uint16 gives 0x1234.
            return dest;
        }

        /// <summary> Sets the rawvalue byte array from a byte array </summary>
        /// <param name="buf">Data to copy to RawValue (minimum 1 byte, maximum 8 bytes)</param>
        /// <param name="newIntLen">Final array length</param>
        /// <returns>true for success. false if array leng is invalid or source buffer is null.</returns>
        private bool RawIntegerConvert(byte[] buf, uint newIntLen)
        {
            // BitConverter output is 1 to 8 bytes long, so this check only rejects a null or
            // out-of-range buffer passed directly.
            if (buf == null || buf.Length < 1 || buf.Length > (uint) sizeof(ulong))
                return false;

            if (newIntLen<1 || newIntLen > (uint) sizeof(ulong))
                return false;

            // A new array is always allocated, so earlier references to RawValue keep the old
            // contents.
            RawValue = new byte[newIntLen];
            // Copying the leading bytes of the little-endian BitConverter output keeps the
            // low-order part. SetInt(0x12345, 2) stores {0x45, 0x23}, so a later Int32Value read
            // returns 0x2345.
            Buffer.BlockCopy(buf, 0, RawValue, 0, Math.Min(buf.Length, (int)newIntLen));
            return true;
        }

        /// <summary> Sets the unsigned integer value with a desired number of bytes </summary>
        /// <param name="uintVal">Unsigned 64 Bit integer value</param>
        /// <param name="byteLen">Required byte length of value. Value range has to be 1 to 8.</param>
        /// <returns>true on success, false on errors</returns>
        public bool SetUint(UInt64 uintVal, uint byteLen)
        {
            // A byteLen outside 1..8 returns false and leaves RawValue untouched.
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        /// <summary> Sets the unsigned integer value with a desired number of bytes </summary>
        /// <param name="uintVal">Unsigned 32 Bit integer value</param>
        /// <param name="byteLen">Required byte length of value. Value range has to be 1 to 8.</param>
        /// <returns>true on success, false on errors</returns>
        public bool SetUint(UInt32 uintVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        /// <summary> Sets the signed integer value with a desired number of bytes, preserving the sign bit</summary>
        /// <param name="intVal">Signed 64 Bit integer value</param>
        /// <param name="byteLen">Required byte length of value. Value range has to be 1 to 8.</param>
        /// <returns>true on success, false on errors</returns>
        public bool SetInt(Int64 intVal, uint byteLen)
        {
            // Truncation keeps the two's-complement low bytes. SetInt(-2, 1) stores {0xFE}, and
            // Int32Value later reads -2 through sign extension.
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }

        /// <summary> Sets the signed integer value with a desired number of bytes, preserving the sign bit</summary>
        /// <param name="intVal">Signed 32 Bit integer value</param>
        /// <param name="byteLen">Required byte length of value. Value range has to be 1 to 8.</param>
        /// <returns>true on success, false on errors</returns>
        public bool SetInt(Int32 intVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }

    }

}
