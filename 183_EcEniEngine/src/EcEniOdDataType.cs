/*
 * Lists the data types an object dictionary entry can have, with explicit values running from 0 to
 * 52 without gaps.
 */
namespace EcEniEngine
{
    /// <summary>
    /// Data types of object dictionary entries.
    /// </summary>
    public enum EcEniOdDataType
    {
        /// <summary>
        /// Zero is also the enum's default value, so an unassigned field of this type reads as
        /// EUnknown.
        /// </summary>
        EUnknown = 0,
        ENoEntry = 1,
        EBoolean = 2,
        EBit = 3,
        EByte = 4,
        EWord = 5,
        EDword = 6,
        /// <summary>
        /// For EBit1 to EBit16 the width in bits equals the value minus 6, e.g. EBit5 = 11 gives 5
        /// bits.
        /// </summary>
        EBit1 = 7,
        EBit2 = 8,
        EBit3 = 9,
        EBit4 = 10,
        EBit5 = 11,
        EBit6 = 12,
        EBit7 = 13,
        EBit8 = 14,
        EBit9 = 15,
        EBit10 = 16,
        EBit11 = 17,
        EBit12 = 18,
        EBit13 = 19,
        EBit14 = 20,
        EBit15 = 21,
        EBit16 = 22,
        EBitArr8 = 23,
        EBitArr16 = 24,
        EBitArr32 = 25,
        EInteger8 = 26,
        EInteger16 = 27,
        EInteger24 = 28,
        EInteger32 = 29,
        EInteger40 = 30,
        EInteger48 = 31,
        EInteger56 = 32,
        EInteger64 = 33,
        EUnsigned8 = 34,
        EUnsigned16 = 35,
        EUnsigned24 = 36,
        EUnsigned32 = 37,
        EUnsigned40 = 38,
        EUnsigned48 = 39,
        EUnsigned56 = 40,
        ETimeOfDay = 41,
        ETimeDifference = 42,
        /// <summary>
        /// EUnsigned64 comes after the two time types, so the unsigned codes (34 to 40 and 43) do
        /// not form one contiguous range.
        /// </summary>
        EUnsigned64 = 43,
        EReal32 = 44,
        EReal64 = 45,
        EVisibleString = 46,
        EOctetString = 47,
        EUnicodeString = 48,
        EArrayOfInteger16 = 49,
        EArrayOfInteger8 = 50,
        EArrayOfInteger32 = 51,
        EArrayOfUnsigned32 = 52
    }
}
