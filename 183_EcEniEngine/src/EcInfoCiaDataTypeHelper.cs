/*
 * Translates the parser's CiA data type codes into three views used when building the object
 * dictionary: the CiA spelling, the EtherCAT type name and the bit size. It also maps an EDS
 * AccessType string to access flags. All are extension methods, so callers write
 * dtCias.GetBitSize() directly. The EtherCAT name and bit size of the string and byte-array types
 * depend on an optional element count that defaults to 0. Each switch falls back to a neutral
 * result ("Unknown", 0 bits or read-only) for codes it does not list.
 */
namespace EcEniEngine
{
    // ----------------------------------------------------------------------- //
    /// <summary>
    /// Helper class for the handling of CiA datatypes
    /// </summary>
    // ----------------------------------------------------------------------- //
    internal static class EcInfoCiaDataTypeHelper
    {

        //
        // Spelling of CANopen data type
        //
        public static string GetCiaTypeName(this EcInfoEdsParser.EcInfoCiaDataType input)
        {
            // Any code outside the listed cases yields "Unknown", including EUnknown or a DataType
            // value cast from the file that has no enum member, such as 0x17.
            switch (input) {
                case EcInfoEdsParser.EcInfoCiaDataType.EBoolean:
                    return "BOOLEAN";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger8:
                    return "INTEGER8";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger16:
                    return "INTEGER16";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger32:
                    return "INTEGER32";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned8:
                    return "UNSIGNED8";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned16:
                    return "UNSIGNED16";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned32:
                    return "UNSIGNED32";

                case EcInfoEdsParser.EcInfoCiaDataType.EReal32:
                    return "REAL32";

                case EcInfoEdsParser.EcInfoCiaDataType.EVisibleString:
                    return "VISIBLE_STRING";

                case EcInfoEdsParser.EcInfoCiaDataType.EOctetString:
                    return "OCTET_STRING";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnicodeString:
                    return "UNICODE_STRING";

                case EcInfoEdsParser.EcInfoCiaDataType.ETimeOfDay:
                    return "TIME_OF_DAY";

                case EcInfoEdsParser.EcInfoCiaDataType.ETimeDifference:
                    return "TIME_DIFFERENCE";

                case EcInfoEdsParser.EcInfoCiaDataType.EDomain:
                    return "DOMAIN";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger24:
                    return "INTEGER24";

                case EcInfoEdsParser.EcInfoCiaDataType.EReal64:
                    return "REAL64";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger40:
                    return "INTEGER40";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger48:
                    return "INTEGER48";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger56:
                    return "INTEGER56";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger64:
                    return "INTEGER64";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned24:
                    return "UNSIGNED24";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned40:
                    return "UNSIGNED40";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned48:
                    return "UNSIGNED48";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned56:
                    return "UNSIGNED56";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned64:
                    return "UNSIGNED64";

                default:
                    return "Unknown";
            }
        }


        //
        // Spelling of CANopen data type in EtherCAT
        //
        internal static string GetEtherCatTypeName(this EcInfoEdsParser.EcInfoCiaDataType input, int arrayMemberCnt=0)
        {
            // Standard widths get short names, so INTEGER32 becomes DINT and UNSIGNED64 becomes
            // ULINT, while the widths 24, 40, 48 and 56 become INTn or UINTn. TIME_OF_DAY and
            // TIME_DIFFERENCE have no case here and return "Unknown".
            switch (input) {
                case EcInfoEdsParser.EcInfoCiaDataType.EBoolean:
                    return "BOOL";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger8:
                    return "SINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger16:
                    return "INT";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger32:
                    return "DINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned8:
                    return "USINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned16:
                    return "UINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned32:
                    return "UDINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EReal32:
                    return "REAL";

                case EcInfoEdsParser.EcInfoCiaDataType.EVisibleString:
                    // The count is written as the string length. The parser calls this method
                    // without a count, so a VISIBLE_STRING object is always named "STRING(0)".
                    return "STRING(" + arrayMemberCnt + ")";

                case EcInfoEdsParser.EcInfoCiaDataType.EOctetString:
                case EcInfoEdsParser.EcInfoCiaDataType.EDomain:
                    // The count is used as the upper bound, so the array holds arrayMemberCnt + 1
                    // bytes. A count of 10 gives "ARRAY [0..10] OF BYTE" with 11 elements,
                    // matching GetBitSize's (10 + 1) * 8 = 88 bits for an octet string. DOMAIN
                    // shares this name, but GetBitSize gives it 0 bits.
                    return "ARRAY [0.." + arrayMemberCnt + "] OF BYTE";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnicodeString:
                    // The same upper-bound rule applies with 16-bit elements: a count of 3 gives
                    // "ARRAY [0..3] OF UINT", which is four elements, and GetBitSize returns (3 +
                    // 1) * 16 = 64.
                    return "ARRAY [0.." + arrayMemberCnt + "] OF UINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger24:
                    return "INT24";

                case EcInfoEdsParser.EcInfoCiaDataType.EReal64:
                    return "LREAL";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger40:
                    return "INT40";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger48:
                    return "INT48";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger56:
                    return "INT56";

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger64:
                    return "LINT";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned24:
                    return "UINT24";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned40:
                    return "UINT40";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned48:
                    return "UINT48";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned56:
                    return "UINT56";

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned64:
                    return "ULINT";

                default:
                    return "Unknown";
            }
        }


        //
        // CANopen data type bit size
        //
        internal static uint GetBitSize(this EcInfoEdsParser.EcInfoCiaDataType input, int arrayMemberCnt=0)
        {
            // Fixed-width types return their declared width, so INTEGER24 gives 24, and BOOLEAN
            // counts as a single bit. The string types scale with arrayMemberCnt. TIME_OF_DAY,
            // TIME_DIFFERENCE, DOMAIN, EUnknown and any unlisted code return 0, which the parser
            // then stores as the object's or sub-item's size.
            switch (input) {
                case EcInfoEdsParser.EcInfoCiaDataType.EBoolean:
                    return 1;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger8:
                    return 8;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger16:
                    return 16;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger32:
                    return 32;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger24:
                    return 24;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger40:
                    return 40;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger48:
                    return 48;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger56:
                    return 56;

                case EcInfoEdsParser.EcInfoCiaDataType.EInteger64:
                    return 64;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned8:
                    return 8;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned16:
                    return 16;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned32:
                    return 32;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned24:
                    return 24;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned40:
                    return 40;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned48:
                    return 48;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned56:
                    return 56;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnsigned64:
                    return 64;

                case EcInfoEdsParser.EcInfoCiaDataType.EReal32:
                    return 32;

                case EcInfoEdsParser.EcInfoCiaDataType.EReal64:
                    return 64;

                case EcInfoEdsParser.EcInfoCiaDataType.EVisibleString:
                    // One byte per character with no extra element: a count of 10 gives 80 bits,
                    // and the default count of 0 gives 0 bits, unlike the octet and Unicode cases
                    // below.
                    return (uint)arrayMemberCnt * 8;

                case EcInfoEdsParser.EcInfoCiaDataType.EOctetString:
                    // The +1 mirrors the "[0..n]" bound in GetEtherCatTypeName, so even the
                    // default count of 0 yields 8 bits.
                    return (uint)(arrayMemberCnt + 1) * 8;

                case EcInfoEdsParser.EcInfoCiaDataType.EUnicodeString:
                    // Two bytes per element with the same +1, so the default count of 0 gives 16
                    // bits.
                    return (uint)(arrayMemberCnt + 1) * 16;

                default:
                    return 0;
            }
        }



        //
        // Parses a CANopen Access string into EcInfoOdAccessFlags
        //
        internal static EcInfoOdAccessFlags CiAParse(this EcInfoOdAccessFlags input, string value)
        {
            // The input value is ignored; only the string decides the result. Matching is exact
            // and case-sensitive, so "RW" and " rw" fall to read-only, as do "ro", "const" and
            // null.
            switch (value) {
                case "wo":
                    return EcInfoOdAccessFlags.EWo;

                case "rw":
                // These two spellings map to the same ERw as "rw".
                case "rwr":
                case "rww":
                    return EcInfoOdAccessFlags.ERw;

                default:
                    return EcInfoOdAccessFlags.ERo;
            }
        }
    }
}
