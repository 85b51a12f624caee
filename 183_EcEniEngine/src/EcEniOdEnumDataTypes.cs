/*
 * Maps object-dictionary data type enum values to and from PLC-style type names, such as
 * EInteger16 to "INT" or EOctetString to an "ARRAY [0..n] OF BYTE" string. For string and array
 * types, GetArrayElemBitLen gives the width of one element. That width turns a total bit length
 * into an element count, which ConvertDataTypeWithBitLen passes to the name builder. The reverse
 * path normalizes a name, matches scalar names exactly, and recognizes string and array names by
 * their prefix and suffix. EcEniOdDataTypeHelper offers both directions as extension methods, and
 * EcEniOdArrayDataType uses the reverse direction to recover an element type, element count and
 * total bit size from an array name.
 */
using System;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    ///  Class converts to/from TwinCAT DataType names
    /// </summary>
    public static class EcEniOdDataTypeConverter
    {
        /// <summary>
        /// A type counts as an array exactly when GetArrayElemBitLen gives it a nonzero element
        /// width. So the three string types count as arrays here, while the BITARR types do not.
        /// </summary>
        public static bool IsArrayDataType(EcEniOdDataType type)
        {
            return GetArrayElemBitLen(type) > 0;
        }

        public static int GetArrayElemBitLen(EcEniOdDataType type)
        {
            // Only the seven string and array types listed below have an element width; every
            // other type, including EUnknown, yields 0.
            switch (type)
            {
                case EcEniOdDataType.EVisibleString:
                    return 8;
                case EcEniOdDataType.EOctetString:
                    return 8;
                case EcEniOdDataType.EUnicodeString:
                    return 16;
                case EcEniOdDataType.EArrayOfInteger16:
                    return 16;
                case EcEniOdDataType.EArrayOfInteger8:
                    return 8;
                case EcEniOdDataType.EArrayOfInteger32:
                    return 32;
                case EcEniOdDataType.EArrayOfUnsigned32:
                    return 32;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Divides the total bit length by the element width using integer division. An
        /// EUnicodeString of 80 bits has 5 elements, 20 bits of 16-bit elements give 1, and
        /// non-array types give 0.
        /// </summary>
        public static int GetArrayMemberCount(EcEniOdDataType type, int bitLen)
        {
            var elemBitLen = GetArrayElemBitLen(type);
            return elemBitLen > 0 ? (bitLen / elemBitLen) : 0;
        }

        /// <summary>
        /// Example: EVisibleString with 80 bits becomes 10 members and the name "STRING(10)";
        /// EOctetString with 32 bits becomes 4 members and "ARRAY [0..3] OF BYTE".
        /// </summary>
        public static string ConvertDataTypeWithBitLen(EcEniOdDataType datatype, int bitLen)
        {
            return ConvertDataType(datatype, GetArrayMemberCount(datatype, bitLen));
        }

        public static string ConvertDataType(EcEniOdDataType input, int arrayMemberCnt = 0)
        {
            // A count of 0 or less, which is what non-array types and bit lengths shorter than one
            // element produce, is raised to 1. This keeps an array upper bound from going below 0,
            // giving names such as "ARRAY [0..0] OF BYTE" and "STRING(1)".
            if (arrayMemberCnt <= 1)
                arrayMemberCnt = 1;

            switch (input)
            {
                case EcEniOdDataType.EBoolean: return "BOOL";
                case EcEniOdDataType.EBit: return "BIT";
                case EcEniOdDataType.EByte: return "BYTE";
                case EcEniOdDataType.EWord: return "WORD";
                case EcEniOdDataType.EDword: return "DWORD";
                case EcEniOdDataType.EBit1: return "BIT1";
                case EcEniOdDataType.EBit2: return "BIT2";
                case EcEniOdDataType.EBit3: return "BIT3";
                case EcEniOdDataType.EBit4: return "BIT4";
                case EcEniOdDataType.EBit5: return "BIT5";
                case EcEniOdDataType.EBit6: return "BIT6";
                case EcEniOdDataType.EBit7: return "BIT7";
                case EcEniOdDataType.EBit8: return "BIT8";
                case EcEniOdDataType.EBit9: return "BIT9";
                case EcEniOdDataType.EBit10: return "BIT10";
                case EcEniOdDataType.EBit11: return "BIT11";
                case EcEniOdDataType.EBit12: return "BIT12";
                case EcEniOdDataType.EBit13: return "BIT13";
                case EcEniOdDataType.EBit14: return "BIT14";
                case EcEniOdDataType.EBit15: return "BIT15";
                case EcEniOdDataType.EBit16: return "BIT16";
                case EcEniOdDataType.EBitArr8: return "BITARR8";
                case EcEniOdDataType.EBitArr16: return "BITARR16";
                case EcEniOdDataType.EBitArr32: return "BITARR32";
                case EcEniOdDataType.EInteger8: return "SINT";
                case EcEniOdDataType.EInteger16: return "INT";
                case EcEniOdDataType.EInteger24: return "INT24";
                case EcEniOdDataType.EInteger32: return "DINT";
                case EcEniOdDataType.EInteger40: return "INT40";
                case EcEniOdDataType.EInteger48: return "INT48";
                case EcEniOdDataType.EInteger56: return "INT56";
                case EcEniOdDataType.EInteger64: return "LINT";
                case EcEniOdDataType.EUnsigned8: return "USINT";
                case EcEniOdDataType.EUnsigned16: return "UINT";
                case EcEniOdDataType.EUnsigned24: return "UINT24";
                case EcEniOdDataType.EUnsigned32: return "UDINT";
                case EcEniOdDataType.EUnsigned40: return "UINT40";
                case EcEniOdDataType.EUnsigned48: return "UINT48";
                case EcEniOdDataType.EUnsigned56: return "UINT56";
                case EcEniOdDataType.EUnsigned64: return "ULINT";
                case EcEniOdDataType.EReal32: return "REAL";
                case EcEniOdDataType.EReal64: return "LREAL";
                // The string size is the element count itself, while the array forms below use the
                // count minus 1 as the inclusive upper bound of a zero-based range.
                case EcEniOdDataType.EVisibleString: return "STRING(" + arrayMemberCnt + ")";
                case EcEniOdDataType.EOctetString: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF BYTE";
                case EcEniOdDataType.EUnicodeString: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF UINT";
                case EcEniOdDataType.EArrayOfInteger16: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF INT";
                case EcEniOdDataType.EArrayOfInteger8: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF SINT";
                case EcEniOdDataType.EArrayOfInteger32: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF DINT";
                case EcEniOdDataType.EArrayOfUnsigned32: return "ARRAY [0.." + (arrayMemberCnt - 1) + "] OF UDINT";
                case EcEniOdDataType.ETimeOfDay: return "TIME_OF_DAY";
                case EcEniOdDataType.ETimeDifference: return "TIME_DIFFERENCE";
                // Any value not listed, such as EUnknown, yields the text "Unknown".
                default: return "Unknown";
            }
        }

        public static EcEniOdDataType ConvertDataType(string dtString)
        {
            // A null or empty name is passed to the assertion, and when that reports the failure
            // the result is EUnknown.
            if (Logger.InternalError.Assert(!String.IsNullOrEmpty(dtString), "EcEniOdDataTypeConverter.ConvertDataType: dtString is null or empty")) return EcEniOdDataType.EUnknown;

            // Trimming and upper-casing make the match case-insensitive, so " dint " resolves to
            // EInteger32; spacing inside the name is left as it is.
            dtString = dtString.Trim().ToUpper();
            switch (dtString)
            {
                case "BOOL": return EcEniOdDataType.EBoolean;
                case "BIT": return EcEniOdDataType.EBit;
                case "BYTE": return EcEniOdDataType.EByte;
                case "WORD": return EcEniOdDataType.EWord;
                case "DWORD": return EcEniOdDataType.EDword;
                case "BIT1": return EcEniOdDataType.EBit1;
                case "BIT2": return EcEniOdDataType.EBit2;
                case "BIT3": return EcEniOdDataType.EBit3;
                case "BIT4": return EcEniOdDataType.EBit4;
                case "BIT5": return EcEniOdDataType.EBit5;
                case "BIT6": return EcEniOdDataType.EBit6;
                case "BIT7": return EcEniOdDataType.EBit7;
                case "BIT8": return EcEniOdDataType.EBit8;
                case "BIT9": return EcEniOdDataType.EBit9;
                case "BIT10": return EcEniOdDataType.EBit10;
                case "BIT11": return EcEniOdDataType.EBit11;
                case "BIT12": return EcEniOdDataType.EBit12;
                case "BIT13": return EcEniOdDataType.EBit13;
                case "BIT14": return EcEniOdDataType.EBit14;
                case "BIT15": return EcEniOdDataType.EBit15;
                case "BIT16": return EcEniOdDataType.EBit16;
                case "BITARR8": return EcEniOdDataType.EBitArr8;
                case "BITARR16": return EcEniOdDataType.EBitArr16;
                case "BITARR32": return EcEniOdDataType.EBitArr32;
                case "SINT": return EcEniOdDataType.EInteger8;
                case "INT": return EcEniOdDataType.EInteger16;
                case "INT24": return EcEniOdDataType.EInteger24;
                case "DINT": return EcEniOdDataType.EInteger32;
                case "INT40": return EcEniOdDataType.EInteger40;
                case "INT48": return EcEniOdDataType.EInteger48;
                case "INT56": return EcEniOdDataType.EInteger56;
                case "LINT": return EcEniOdDataType.EInteger64;
                case "USINT": return EcEniOdDataType.EUnsigned8;
                case "UINT": return EcEniOdDataType.EUnsigned16;
                case "UINT24": return EcEniOdDataType.EUnsigned24;
                case "UDINT": return EcEniOdDataType.EUnsigned32;
                case "UINT40": return EcEniOdDataType.EUnsigned40;
                case "UINT48": return EcEniOdDataType.EUnsigned48;
                case "UINT56": return EcEniOdDataType.EUnsigned56;
                case "ULINT": return EcEniOdDataType.EUnsigned64;
                case "REAL": return EcEniOdDataType.EReal32;
                case "LREAL": return EcEniOdDataType.EReal64;
                case "TIME_OF_DAY": return EcEniOdDataType.ETimeOfDay;
                case "TIME_DIFFERENCE": return EcEniOdDataType.ETimeDifference;
            }

            // Names that did not match exactly are recognized by their shape: "STRING(" followed
            // by anything maps to EVisibleString, and the size inside is not read. The "]" at the
            // start of each array suffix keeps the suffixes apart, so "] OF INT" cannot match a
            // name ending in "OF UINT" or "OF DINT". Both BYTE and USINT elements map to
            // EOctetString, so converting "ARRAY [0..3] OF USINT" back to a name yields the BYTE
            // form.
            if (dtString.StartsWith("STRING(")) return EcEniOdDataType.EVisibleString;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF BYTE")) return EcEniOdDataType.EOctetString;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF USINT")) return EcEniOdDataType.EOctetString;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UINT")) return EcEniOdDataType.EUnicodeString;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF INT")) return EcEniOdDataType.EArrayOfInteger16;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF SINT")) return EcEniOdDataType.EArrayOfInteger8;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF DINT")) return EcEniOdDataType.EArrayOfInteger32;
            if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UDINT")) return EcEniOdDataType.EArrayOfUnsigned32;
            
            // Anything else, including an array whose element type is not listed above, is
            // EUnknown.
            return EcEniOdDataType.EUnknown;
        }
    }

    /// <summary>
    /// Extension wrappers that let an enum value be named or parsed in place. Parse ignores the
    /// value it is called on and reads only dtString.
    /// </summary>
    public static class EcEniOdDataTypeHelper
    {
        public static string GetName(this EcEniOdDataType input, int arrayMemberCnt = 0)
        {
            return EcEniOdDataTypeConverter.ConvertDataType(input, arrayMemberCnt);
        }

        public static EcEniOdDataType Parse(this EcEniOdDataType input, string dtString)
        {
            return EcEniOdDataTypeConverter.ConvertDataType(dtString);
        }
    }

    /// <summary>
    /// Describes a parsed array type by its element type, element count and total bits. Instances
    /// come only from Parse, because the constructor is private.
    /// </summary>
    public class EcEniOdArrayDataType
    {
        public EcEniOdDataType Type { get; set; }
        public int Count { get; set; }
        public int BitSize { get; set; }

        private EcEniOdArrayDataType()
        {

        }

        /// <summary>
        /// Reads the upper bound after the 10-character prefix "ARRAY [0.." and returns it plus
        /// one; for example, "ARRAY [0..7] OF BYTE" yields "7" and a count of 8. Returns -1 when
        /// the prefix, the closing bracket or a readable number is missing. Unlike ConvertDataType,
        /// this works on the text exactly as given, so it is case-sensitive and fails on leading
        /// spaces.
        /// </summary>
        private static int ParseArrayCount(string datatype)
        {
            if (!datatype.StartsWith("ARRAY [0..")) return -1;
            datatype = datatype.Substring(10);
            if (datatype.IndexOf(']') == -1) return -1;
            datatype = datatype.Substring(0, datatype.IndexOf(']'));
            int upper;
            if (!int.TryParse(datatype, out upper)) return -1;
            return upper + 1;
        }

        /// <summary>
        /// The type is first classified by ConvertDataType through the Parse extension; the
        /// ENoEntry receiver only supplies the enum type. STRING names and scalar types return
        /// null, because only the six ARRAY forms have an element mapping. Example: "ARRAY [0..3]
        /// OF DINT" gives Type EInteger32, Count 4 and BitSize 128.
        /// </summary>
        public static EcEniOdArrayDataType Parse(string datatype)
        {
            if (datatype == null) return null;
            var type = EcEniOdDataType.ENoEntry;
            type = type.Parse(datatype);

            // map to element types
            EcEniOdDataType subtype;
            int subtypeLen;
            if (type == EcEniOdDataType.EOctetString)
            {
                subtype = EcEniOdDataType.EUnsigned8;
                subtypeLen = 8;
            }
            else if (type == EcEniOdDataType.EUnicodeString)
            {
                subtype = EcEniOdDataType.EUnsigned16;
                subtypeLen = 16;
            }
            else if (type == EcEniOdDataType.EArrayOfInteger16)
            {
                subtype = EcEniOdDataType.EInteger16;
                subtypeLen = 16;
            }
            else if (type == EcEniOdDataType.EArrayOfInteger8)
            {
                subtype = EcEniOdDataType.EInteger8;
                subtypeLen = 8;
            }
            else if (type == EcEniOdDataType.EArrayOfInteger32)
            {
                subtype = EcEniOdDataType.EInteger32;
                subtypeLen = 32;
            }
            else if (type == EcEniOdDataType.EArrayOfUnsigned32)
            {
                subtype = EcEniOdDataType.EUnsigned32;
                subtypeLen = 32;
            }
            else
            {
                return null;
            }

            var upper = ParseArrayCount(datatype);
            // If the bound cannot be read, the whole parse returns null. This happens, for
            // instance, with lowercase input that ConvertDataType still classified after
            // upper-casing.
            if (upper == -1) return null;

            return new EcEniOdArrayDataType
            {
                Type = subtype,
                Count = upper,
                BitSize = subtypeLen * upper
            };
        }
    }
}
