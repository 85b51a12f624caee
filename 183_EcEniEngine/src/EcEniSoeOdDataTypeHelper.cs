/*
 * Converts between EcEniSoeOdDataType values and their textual type names, and turns access flags
 * into short labels. GetName renders a type as its IEC-style name, filling the element count into
 * string and array forms. Parse does the reverse on a trimmed, upper-cased name, matching scalar
 * names exactly and string and array forms by prefix and suffix only. Both are extension methods,
 * and Parse takes its result only from the string, never from the value it is called on.
 */
using System;
using DraneZa;

namespace EcEniEngine {
	// special dictionary-options dependend helpers

	/// <summary>
	/// Interface eniXml datatype to SoE:
	/// - multiple elements are written in a single eniXML element, e.g. UINT
	/// - For missing elements additional eniXML elements are inserted, e.g. Padding.
	/// </summary>

	public static class EcEniSoeOdDataTypeHelper {

		
        /// <summary>
        /// arrayMemberCnt is only used by the string and array cases; it is the element count, so
        /// the upper bound printed is one less.
        /// </summary>
        public static String GetName(this EcEniSoeOdDataType input, int arrayMemberCnt = 0) {
            switch (input) {
                // Each case returns a name that Parse accepts back, so GetName followed by Parse
                // returns the original value for every type listed in this switch.
                case EcEniSoeOdDataType.EBoolean:
                    return "BOOL";
                case EcEniSoeOdDataType.EBit:
                    return "BIT";

                case EcEniSoeOdDataType.EByte:
                    return "BYTE";

                case EcEniSoeOdDataType.EWord:
                    return "WORD";

                case EcEniSoeOdDataType.EDword:
                    return "DWORD";

                // The BITn names are kept distinct here and in Parse, although
                // EcEniSoeOdValue.Value reads each of them as a single byte.
                case EcEniSoeOdDataType.EBit1:
                    return "BIT1";

                case EcEniSoeOdDataType.EBit2:
                    return "BIT2";

                case EcEniSoeOdDataType.EBit3:
                    return "BIT3";

                case EcEniSoeOdDataType.EBit4:
                    return "BIT4";

                case EcEniSoeOdDataType.EBit5:
                    return "BIT5";

                case EcEniSoeOdDataType.EBit6:
                    return "BIT6";

                case EcEniSoeOdDataType.EBit7:
                    return "BIT7";

                case EcEniSoeOdDataType.EBit8:
                    return "BIT8";

                case EcEniSoeOdDataType.EBitArr8:
                    return "BITARR8";

                case EcEniSoeOdDataType.EBitArr16:
                    return "BITARR16";

                case EcEniSoeOdDataType.EBitArr32:
                    return "BITARR32";

                // Integer widths use IEC names where one exists (SINT, INT, DINT, LINT); the 24,
                // 40, 48 and 56 bit widths use INTnn, and Parse accepts the same spellings back.
                case EcEniSoeOdDataType.EInteger8:
                    return "SINT";

                case EcEniSoeOdDataType.EInteger16:
                    return "INT";

                case EcEniSoeOdDataType.EInteger24:
                    return "INT24";

                case EcEniSoeOdDataType.EInteger32:
                    return "DINT";

                case EcEniSoeOdDataType.EInteger40:
                    return "INT40";

                case EcEniSoeOdDataType.EInteger48:
                    return "INT48";

                case EcEniSoeOdDataType.EInteger56:
                    return "INT56";

                case EcEniSoeOdDataType.EInteger64:
                    return "LINT";

                // Unsigned types follow the same scheme with the U prefix: USINT, UINT, UDINT,
                // ULINT, and UINTnn for the other widths.
                case EcEniSoeOdDataType.EUnsigned8:
                    return "USINT";

                case EcEniSoeOdDataType.EUnsigned16:
                    return "UINT";

                case EcEniSoeOdDataType.EUnsigned24:
                    return "UINT24";

                case EcEniSoeOdDataType.EUnsigned32:
                    return "UDINT";

                case EcEniSoeOdDataType.EUnsigned40:
                    return "UINT40";

                case EcEniSoeOdDataType.EUnsigned48:
                    return "UINT48";

                case EcEniSoeOdDataType.EUnsigned56:
                    return "UINT56";

                case EcEniSoeOdDataType.EUnsigned64:
                    return "ULINT";

                case EcEniSoeOdDataType.EReal32:
                    return "REAL";

                case EcEniSoeOdDataType.EReal64:
                    return "LREAL";

                case EcEniSoeOdDataType.EVisibleString:
                    // A visible string of 10 characters becomes "STRING(10)"; the count is printed
                    // as given, not reduced by one.
                    return String.Format("STRING({0})", arrayMemberCnt);

                case EcEniSoeOdDataType.EOctetString:
                    // A count of 4 yields "ARRAY [0..3] OF BYTE", the zero-based upper bound.
                    return String.Format("ARRAY [0..{0}] OF BYTE", arrayMemberCnt-1);

                case EcEniSoeOdDataType.EUnicodeString:
                    // Unicode strings are rendered as arrays of UINT, and Parse maps any name
                    // ending "] OF UINT" back to EUnicodeString.
                    return String.Format("ARRAY [0..{0}] OF UINT", arrayMemberCnt-1);

                case EcEniSoeOdDataType.EArrayOfInteger16:
                    return String.Format("ARRAY [0..{0}] OF INT", arrayMemberCnt - 1);

                case EcEniSoeOdDataType.EArrayOfInteger8:
                    return String.Format("ARRAY [0..{0}] OF SINT", arrayMemberCnt - 1);

                case EcEniSoeOdDataType.EArrayOfInteger32:
                    return String.Format("ARRAY [0..{0}] OF DINT", arrayMemberCnt - 1);

                case EcEniSoeOdDataType.EArrayOfUnsigned32:
                    return String.Format("ARRAY [0..{0}] OF UDINT", arrayMemberCnt - 1);

                // ENoEntry, EUnknown and any value not listed above print as "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the value whose GetName output matches dtString after trimming and upper-casing,
        /// so " uint " gives EUnsigned16.
        /// </summary>
        public static EcEniSoeOdDataType Parse(this EcEniSoeOdDataType input, string dtString) {
            // A null or empty name goes through the internal-error assert and yields EUnknown when
            // the assert reports it.
            if (Logger.InternalError.Assert(false == String.IsNullOrEmpty(dtString),
                "EcEniSoeOdDataType.Parse: dtString is null or empty"))
                return EcEniSoeOdDataType.EUnknown;

            // Upper-casing makes the match case-insensitive, so "Real" and "REAL" both give
            // EReal32.
            dtString = dtString.Trim().ToUpper();
            switch (dtString) {
                case "BOOL":
                    return EcEniSoeOdDataType.EBoolean;
                case "BIT":
                    return EcEniSoeOdDataType.EBit;
                case "BYTE":
                    return EcEniSoeOdDataType.EByte;
                case "WORD":
                    return EcEniSoeOdDataType.EWord;
                case "DWORD":
                    return EcEniSoeOdDataType.EDword;
                case "BIT1":
                    return EcEniSoeOdDataType.EBit1;

                case "BIT2":
                    return EcEniSoeOdDataType.EBit2;

                case "BIT3":
                    return EcEniSoeOdDataType.EBit3;

                case "BIT4":
                    return EcEniSoeOdDataType.EBit4;

                case "BIT5":
                    return EcEniSoeOdDataType.EBit5;

                case "BIT6":
                    return EcEniSoeOdDataType.EBit6;

                case "BIT7":
                    return EcEniSoeOdDataType.EBit7;

                case "BIT8":
                    return EcEniSoeOdDataType.EBit8;

                case "BITARR8":
                    return EcEniSoeOdDataType.EBitArr8;

                case "BITARR16":
                    return EcEniSoeOdDataType.EBitArr16;

                case "BITARR32":
                    return EcEniSoeOdDataType.EBitArr32;

                case "SINT":
                    return EcEniSoeOdDataType.EInteger8;

                case "INT":
                    return EcEniSoeOdDataType.EInteger16;

                case "INT24":
                    return EcEniSoeOdDataType.EInteger24;

                case "DINT":
                    return EcEniSoeOdDataType.EInteger32;

                case "INT40":
                    return EcEniSoeOdDataType.EInteger40;

                case "INT48":
                    return EcEniSoeOdDataType.EInteger48;

                case "INT56":
                    return EcEniSoeOdDataType.EInteger56;

                case "LINT":
                    return EcEniSoeOdDataType.EInteger64;

                case "USINT":
                    return EcEniSoeOdDataType.EUnsigned8;

                case "UINT":
                    return EcEniSoeOdDataType.EUnsigned16;

                case "UINT24":
                    return EcEniSoeOdDataType.EUnsigned24;

                case "UDINT":
                    return EcEniSoeOdDataType.EUnsigned32;

                case "UINT40":
                    return EcEniSoeOdDataType.EUnsigned40;

                case "UINT48":
                    return EcEniSoeOdDataType.EUnsigned48;

                case "UINT56":
                    return EcEniSoeOdDataType.EUnsigned56;

                case "ULINT":
                    return EcEniSoeOdDataType.EUnsigned64;

                case "REAL":
                    return EcEniSoeOdDataType.EReal32;

                case "LREAL":
                    return EcEniSoeOdDataType.EReal64;

                // Sized types carry their count inside the name, so they cannot be exact case
                // labels; the count is neither checked nor returned, so "STRING(3)" and
                // "STRING(80)" both give EVisibleString.
                default: {
                        // special handling of arrays: check for type of array
                        if (dtString.StartsWith("STRING(")) {
                            return EcEniSoeOdDataType.EVisibleString;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF BYTE")) {
                            return EcEniSoeOdDataType.EOctetString;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UINT")) {
                            return EcEniSoeOdDataType.EUnicodeString;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF INT")) {
                            return EcEniSoeOdDataType.EArrayOfInteger16;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF SINT")) {
                            return EcEniSoeOdDataType.EArrayOfInteger8;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF DINT")) {
                            return EcEniSoeOdDataType.EArrayOfInteger32;
                        } else if (dtString.StartsWith("ARRAY [0..") && dtString.EndsWith("] OF UDINT")) {
                            return EcEniSoeOdDataType.EArrayOfUnsigned32;
                        } else {
                        	// Names with other element types, such as "ARRAY [0..3] OF USINT", end
                        	// here; ProcessArrayDataType then handles such arrays element by
                        	// element.
                        	return EcEniSoeOdDataType.EUnknown;                        	
                        }
                    }
            }
        }
    }
    
    // enum handling part part specific to DictionaryOptions only

    public static class EcEniSoeOdAccessFlagsHelper {
        /// <summary>
        /// Maps each of the three access modes to its two-letter label; any other flag value prints
        /// as "--".
        /// </summary>
        public static String GetName(this EcEniSoeOdAccessFlags input) {
            switch (input) {
                case EcEniSoeOdAccessFlags.EReadOnly:
                    return "RO";
                case EcEniSoeOdAccessFlags.EWriteOnly:
                    return "WO";
                case EcEniSoeOdAccessFlags.EReadWrite:
                    return "RW";
                default:
                    return "--";
            }
        }
    }
}
