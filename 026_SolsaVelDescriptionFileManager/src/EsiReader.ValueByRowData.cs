/*
 * Converts a raw value string from an ESI description into normalized text for a named base data
 * type, as decimal or hexadecimal. The type name is trimmed and upper-cased, then one switch sends
 * it to a branch for that type. Each branch follows the same path. It calls the matching
 * EsiConvert parser with the raw text and the minValue/maxValue bounds, passes the parser's error
 * message straight back on failure, and otherwise formats the parsed number. Results come back as
 * MyResult<string>, so callers check Result before reading ReturnValue. The method reads no
 * fields, so its output depends only on its arguments and on the culture used when formatting
 * decimal text.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.ESI;
using System;
using ValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// Reports a blank type name, an unknown type name or a value its parser rejects as a
        /// failed MyResult; none of its own branches throw. BOOL and BIT ignore valueType, minValue
        /// and maxValue. Every other type renders decimal text unless valueType is exactly
        /// ValueType.Hex, so any other enum member behaves like the Decimal default.
        /// </summary>
        public static MyResult<string> GetValueByEsiRowData(string baseDataType, string esiRowData, string minValue, string maxValue, ValueType valueType = ValueType.Decimal)
        {
            // Normalizing first lets names such as " dint" or "Dint " match the upper-case case
            // labels. The null-conditional keeps a null name as null, so the check below rejects
            // it instead of a NullReferenceException being thrown here.
            baseDataType = baseDataType?.Trim().ToUpperInvariant();
            // Catches null, "" and names made only of spaces, which Trim has already reduced to
            // "".
            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult<string>.Failure("Base data type is null or white space.");
            }

            // Hex output comes in two styles. Branches that use Convert.ToString(value, 16) give
            // lower-case digits with no prefix and no leading zeros. The 40-bit-and-wider unsigned
            // types and the two floating-point types use "X" format strings, which give upper-case
            // digits.
            switch (baseDataType)
            {
                // Both labels fall through to the same parser, so "BOOL" and "BIT" accept exactly
                // the same raw text and give the same result.
                case "BOOL":
                case "BIT":
                    // Only the raw text is passed here, so boolean values are not checked against
                    // minValue or maxValue.
                    MyResult<bool> boolResult = EsiConvert.ToEsiBool(esiRowData);
                    if (!boolResult.Result)
                    {
                        return MyResult<string>.Failure(boolResult.ErrorMessage);
                    }
                    // Booleans are always written as "1" or "0", even when valueType asks for hex,
                    // so a true value reads the same in both modes.
                    return MyResult<string>.OK(boolResult.ReturnValue ? "1" : "0");

                // BYTE, USINT and BIT1 to BIT8 all end up as a byte. Each name still has its own
                // converter, so any difference in accepted input between them lies in EsiConvert.
                case "BYTE":
                    MyResult<byte> byteResult = EsiConvert.ToEsiByte(esiRowData, minValue, maxValue);
                    if (!byteResult.Result)
                    {
                        return MyResult<string>.Failure(byteResult.ErrorMessage);
                    }
                    byte byteVal = byteResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // Convert.ToString(byte, 16) writes lower-case digits with no padding or
                        // prefix: 10 gives "a", 255 gives "ff" and 0 gives "0".
                        return MyResult<string>.OK(Convert.ToString(byteVal, 16).ToString());
                    }
                    else
                    {
                        // Decimal output of an unsigned byte is plain digits, for example 200
                        // gives "200".
                        return MyResult<string>.OK(byteVal.ToString());
                    }

                // WORD parses into an unsigned 16-bit ushort, so a successful value lies between 0
                // and 65535.
                case "WORD":
                    MyResult<ushort> wordResult = EsiConvert.ToEsiWord(esiRowData, minValue, maxValue);
                    if (!wordResult.Result)
                    {
                        return MyResult<string>.Failure(wordResult.ErrorMessage);
                    }
                    ushort wordVal = wordResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // Convert.ToString has no base-taking overload for ushort, so the value
                        // widens to int. Because it is never negative the digits stay unsigned:
                        // 65535 gives "ffff" and 4096 gives "1000".
                        return MyResult<string>.OK(Convert.ToString(wordVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(wordVal.ToString());
                    }

                // DWORD parses into an unsigned 32-bit uint.
                case "DWORD":
                    MyResult<uint> dwordResult = EsiConvert.ToEsiDword(esiRowData, minValue, maxValue);
                    if (!dwordResult.Result)
                    {
                        return MyResult<string>.Failure(dwordResult.ErrorMessage);
                    }
                    uint dwordVal = dwordResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // uint has no base-taking overload either and widens to long, so the whole
                        // unsigned range prints without a sign: 4294967295 gives "ffffffff" and
                        // 256 gives "100".
                        return MyResult<string>.OK(Convert.ToString(dwordVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(dwordVal.ToString());
                    }

                #region bit types
                // BIT1 to BIT8 parse into a byte and BIT9 to BIT16 into a ushort. Any check
                // tighter than the carrier type, such as limiting BIT3 to three bits, is left to
                // the matching EsiConvert.ToEsiBitN method and is not repeated here.
                case "BIT1":
                    MyResult<byte> bit1Result = EsiConvert.ToEsiBit1(esiRowData, minValue, maxValue);
                    if (!bit1Result.Result)
                    {
                        return MyResult<string>.Failure(bit1Result.ErrorMessage);
                    }
                    byte bit1Val = bit1Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // For example, a BIT1 value of 1 prints "1" in both modes, because hex and
                        // decimal digits agree below 10.
                        return MyResult<string>.OK(Convert.ToString(bit1Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit1Val.ToString());
                    }

                // BIT2 follows the same path as BIT1. A value of 3 prints "3" in both modes.
                case "BIT2":
                    MyResult<byte> bit2Result = EsiConvert.ToEsiBit2(esiRowData, minValue, maxValue);
                    if (!bit2Result.Result)
                    {
                        return MyResult<string>.Failure(bit2Result.ErrorMessage);
                    }
                    byte bit2Val = bit2Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // For example, a BIT2 value of 2 prints "2", which is the same as its
                        // decimal text.
                        return MyResult<string>.OK(Convert.ToString(bit2Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit2Val.ToString());
                    }

                // BIT3 also uses a byte carrier. A value of 7 prints "7" in either mode.
                case "BIT3":
                    MyResult<byte> bit3Result = EsiConvert.ToEsiBit3(esiRowData, minValue, maxValue);
                    if (!bit3Result.Result)
                    {
                        return MyResult<string>.Failure(bit3Result.ErrorMessage);
                    }
                    byte bit3Val = bit3Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit3Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit3Val.ToString());
                    }

                // BIT4 is the first width whose values can reach ten or more, so hex and decimal
                // text can differ here. A value of 12 gives "c" in hex and "12" in decimal.
                case "BIT4":
                    MyResult<byte> bit4Result = EsiConvert.ToEsiBit4(esiRowData, minValue, maxValue);
                    if (!bit4Result.Result)
                    {
                        return MyResult<string>.Failure(bit4Result.ErrorMessage);
                    }
                    byte bit4Val = bit4Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // Hex is lower case with no leading zero, so a BIT4 value of 15 gives "f",
                        // not "0F".
                        return MyResult<string>.OK(Convert.ToString(bit4Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit4Val.ToString());
                    }

                // BIT5 uses the same byte path. A value of 31 gives "1f" in hex.
                case "BIT5":
                    MyResult<byte> bit5Result = EsiConvert.ToEsiBit5(esiRowData, minValue, maxValue);
                    if (!bit5Result.Result)
                    {
                        return MyResult<string>.Failure(bit5Result.ErrorMessage);
                    }
                    byte bit5Val = bit5Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit5Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit5Val.ToString());
                    }

                // BIT6 uses the same byte path. A value of 63 gives "3f" in hex.
                case "BIT6":
                    MyResult<byte> bit6Result = EsiConvert.ToEsiBit6(esiRowData, minValue, maxValue);
                    if (!bit6Result.Result)
                    {
                        return MyResult<string>.Failure(bit6Result.ErrorMessage);
                    }
                    byte bit6Val = bit6Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit6Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit6Val.ToString());
                    }

                // BIT7 uses the same byte path. A value of 127 gives "7f" in hex.
                case "BIT7":
                    MyResult<byte> bit7Result = EsiConvert.ToEsiBit7(esiRowData, minValue, maxValue);
                    if (!bit7Result.Result)
                    {
                        return MyResult<string>.Failure(bit7Result.ErrorMessage);
                    }
                    byte bit7Val = bit7Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit7Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit7Val.ToString());
                    }

                // BIT8 is the widest byte-carried bit type. A value of 200 gives "c8" in hex and
                // "200" in decimal.
                case "BIT8":
                    MyResult<byte> bit8Result = EsiConvert.ToEsiBit8(esiRowData, minValue, maxValue);
                    if (!bit8Result.Result)
                    {
                        return MyResult<string>.Failure(bit8Result.ErrorMessage);
                    }
                    byte bit8Val = bit8Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit8Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit8Val.ToString());
                    }

                // From BIT9 on, the parsed value is a ushort, which widens to int for hex
                // formatting. A value of 511 gives "1ff".
                case "BIT9":
                    MyResult<ushort> bit9Result = EsiConvert.ToEsiBit9(esiRowData, minValue, maxValue);
                    if (!bit9Result.Result)
                    {
                        return MyResult<string>.Failure(bit9Result.ErrorMessage);
                    }
                    ushort bit9Val = bit9Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit9Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit9Val.ToString());
                    }

                // BIT10 uses the ushort path. A value of 1023 gives "3ff" in hex.
                case "BIT10":
                    MyResult<ushort> bit10Result = EsiConvert.ToEsiBit10(esiRowData, minValue, maxValue);
                    if (!bit10Result.Result)
                    {
                        return MyResult<string>.Failure(bit10Result.ErrorMessage);
                    }
                    ushort bit10Val = bit10Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit10Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit10Val.ToString());
                    }

                // BIT11 uses the ushort path. A value of 2047 gives "7ff" in hex.
                case "BIT11":
                    MyResult<ushort> bit11Result = EsiConvert.ToEsiBit11(esiRowData, minValue, maxValue);
                    if (!bit11Result.Result)
                    {
                        return MyResult<string>.Failure(bit11Result.ErrorMessage);
                    }
                    ushort bit11Val = bit11Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit11Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit11Val.ToString());
                    }

                // BIT12 uses the ushort path. A value of 4095 gives "fff" in hex.
                case "BIT12":
                    MyResult<ushort> bit12Result = EsiConvert.ToEsiBit12(esiRowData, minValue, maxValue);
                    if (!bit12Result.Result)
                    {
                        return MyResult<string>.Failure(bit12Result.ErrorMessage);
                    }
                    ushort bit12Val = bit12Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit12Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit12Val.ToString());
                    }

                // BIT13 uses the ushort path. A value of 8191 gives "1fff" in hex.
                case "BIT13":
                    MyResult<ushort> bit13Result = EsiConvert.ToEsiBit13(esiRowData, minValue, maxValue);
                    if (!bit13Result.Result)
                    {
                        return MyResult<string>.Failure(bit13Result.ErrorMessage);
                    }
                    ushort bit13Val = bit13Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit13Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit13Val.ToString());
                    }

                // BIT14 uses the ushort path. A value of 16383 gives "3fff" in hex.
                case "BIT14":
                    MyResult<ushort> bit14Result = EsiConvert.ToEsiBit14(esiRowData, minValue, maxValue);
                    if (!bit14Result.Result)
                    {
                        return MyResult<string>.Failure(bit14Result.ErrorMessage);
                    }
                    ushort bit14Val = bit14Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit14Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit14Val.ToString());
                    }

                // BIT15 uses the ushort path. A value of 32767 gives "7fff" in hex.
                case "BIT15":
                    MyResult<ushort> bit15Result = EsiConvert.ToEsiBit15(esiRowData, minValue, maxValue);
                    if (!bit15Result.Result)
                    {
                        return MyResult<string>.Failure(bit15Result.ErrorMessage);
                    }
                    ushort bit15Val = bit15Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit15Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit15Val.ToString());
                    }

                // BIT16 uses the full ushort range. A value of 65535 gives "ffff" in hex and
                // "65535" in decimal.
                case "BIT16":
                    MyResult<ushort> bit16Result = EsiConvert.ToEsiBit16(esiRowData, minValue, maxValue);
                    if (!bit16Result.Result)
                    {
                        return MyResult<string>.Failure(bit16Result.ErrorMessage);
                    }
                    ushort bit16Val = bit16Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        return MyResult<string>.OK(Convert.ToString(bit16Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(bit16Val.ToString());
                    }
                #endregion

                // SINT parses into a signed 8-bit sbyte. Decimal text keeps the sign, so -1 prints
                // "-1".
                case "SINT":
                    MyResult<sbyte> sbyteResult = EsiConvert.ToEsiSint(esiRowData, minValue, maxValue);
                    if (!sbyteResult.Result)
                    {
                        return MyResult<string>.Failure(sbyteResult.ErrorMessage);
                    }
                    sbyte sbyteVal = sbyteResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // The unchecked cast keeps the bit pattern and drops the sign, so a
                        // negative value prints as two hex digits: -1 becomes 255 and prints "ff",
                        // and -128 becomes 128 and prints "80". Without the cast, the sbyte would
                        // widen to short and print four digits, "ffff" for -1.
                        return MyResult<string>.OK(Convert.ToString(unchecked((byte)sbyteVal), 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(sbyteVal.ToString());
                    }

                // INT parses into a signed 16-bit short.
                case "INT":
                    MyResult<short> shortResult = EsiConvert.ToEsiInt(esiRowData, minValue, maxValue);
                    if (!shortResult.Result)
                    {
                        return MyResult<string>.Failure(shortResult.ErrorMessage);
                    }
                    short shortVal = shortResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // Convert.ToString(short, 16) writes negatives in 16-bit two's complement:
                        // -1 gives "ffff" and -32768 gives "8000". Positive values drop leading
                        // zeros, so 255 gives "ff".
                        return MyResult<string>.OK(Convert.ToString(shortVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(shortVal.ToString());
                    }

                // INT24 is carried in a 32-bit int. Keeping the value within 24 bits is up to
                // ToEsiInt24.
                case "INT24":
                    MyResult<int> int24Result = EsiConvert.ToEsiInt24(esiRowData, minValue, maxValue);
                    if (!int24Result.Result)
                    {
                        return MyResult<string>.Failure(int24Result.ErrorMessage);
                    }
                    int int24Val = int24Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // The int overload writes negatives in 32-bit two's complement, so -1
                        // gives eight digits, "ffffffff". A positive 8388607 gives "7fffff".
                        return MyResult<string>.OK(Convert.ToString(int24Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(int24Val.ToString());
                    }

                // DINT parses into a full signed 32-bit int.
                case "DINT":
                    MyResult<int> intResult = EsiConvert.ToEsiDint(esiRowData, minValue, maxValue);
                    if (!intResult.Result)
                    {
                        return MyResult<string>.Failure(intResult.ErrorMessage);
                    }
                    int intVal = intResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // -1 gives "ffffffff" and 2147483647 gives "7fffffff". Decimal text of a
                        // negative value keeps its minus sign.
                        return MyResult<string>.OK(Convert.ToString(intVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(intVal.ToString());
                    }

                // INT40, INT48, INT56 and LINT all come back as a signed 64-bit long and share the
                // long overload for hex.
                case "INT40":
                    MyResult<long> int40Result = EsiConvert.ToEsiInt40(esiRowData, minValue, maxValue);
                    if (!int40Result.Result)
                    {
                        return MyResult<string>.Failure(int40Result.ErrorMessage);
                    }
                    long int40Val = int40Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // Negative values are written in 64-bit two's complement, so an INT40 of
                        // -1 gives sixteen digits, "ffffffffffffffff". A positive 549755813887
                        // gives "7fffffffff".
                        return MyResult<string>.OK(Convert.ToString(int40Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(int40Val.ToString());
                    }

                case "INT48":
                    MyResult<long> int48Result = EsiConvert.ToEsiInt48(esiRowData, minValue, maxValue);
                    if (!int48Result.Result)
                    {
                        return MyResult<string>.Failure(int48Result.ErrorMessage);
                    }
                    long int48Val = int48Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // The same rule applies here. 140737488355327 gives "7fffffffffff", and
                        // negatives print sixteen hex digits.
                        return MyResult<string>.OK(Convert.ToString(int48Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(int48Val.ToString());
                    }

                case "INT56":
                    MyResult<long> int56Result = EsiConvert.ToEsiInt56(esiRowData, minValue, maxValue);
                    if (!int56Result.Result)
                    {
                        return MyResult<string>.Failure(int56Result.ErrorMessage);
                    }
                    long int56Val = int56Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // A negative value shows the full 64-bit pattern, for example -256 gives
                        // "ffffffffffffff00".
                        return MyResult<string>.OK(Convert.ToString(int56Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(int56Val.ToString());
                    }

                case "LINT":
                    MyResult<long> lintResult = EsiConvert.ToEsiLint(esiRowData, minValue, maxValue);
                    if (!lintResult.Result)
                    {
                        return MyResult<string>.Failure(lintResult.ErrorMessage);
                    }
                    long lintVal = lintResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // long.MinValue gives "8000000000000000", and long.MaxValue gives
                        // "7fffffffffffffff".
                        return MyResult<string>.OK(Convert.ToString(lintVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(lintVal.ToString());
                    }

                // USINT formats exactly like BYTE but is parsed by its own converter.
                case "USINT":
                    MyResult<byte> usintResult = EsiConvert.ToEsiUsint(esiRowData, minValue, maxValue);
                    if (!usintResult.Result)
                    {
                        return MyResult<string>.Failure(usintResult.ErrorMessage);
                    }
                    byte usintVal = usintResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // A value of 128 gives "80", and 9 gives "9".
                        return MyResult<string>.OK(Convert.ToString(usintVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(usintVal.ToString());
                    }

                // UINT parses into a 16-bit ushort, not a 32-bit value. 32-bit unsigned values are
                // handled under DWORD and UDINT.
                case "UINT":
                    MyResult<ushort> uintResult = EsiConvert.ToEsiUint(esiRowData, minValue, maxValue);
                    if (!uintResult.Result)
                    {
                        return MyResult<string>.Failure(uintResult.ErrorMessage);
                    }
                    ushort uintVal = uintResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // A value of 1000 gives "3e8" in hex.
                        return MyResult<string>.OK(Convert.ToString(uintVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(uintVal.ToString());
                    }

                // UINT24 is carried in a 32-bit uint. Any 24-bit limit lies in ToEsiUint24.
                case "UINT24":
                    MyResult<uint> uint24Result = EsiConvert.ToEsiUint24(esiRowData, minValue, maxValue);
                    if (!uint24Result.Result)
                    {
                        return MyResult<string>.Failure(uint24Result.ErrorMessage);
                    }
                    uint uint24Val = uint24Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // uint widens to long for formatting. 16777215 gives "ffffff".
                        return MyResult<string>.OK(Convert.ToString(uint24Val, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(uint24Val.ToString());
                    }

                // UDINT formats exactly like DWORD but has its own converter.
                case "UDINT":
                    MyResult<uint> udintResult = EsiConvert.ToEsiUdint(esiRowData, minValue, maxValue);
                    if (!udintResult.Result)
                    {
                        return MyResult<string>.Failure(udintResult.ErrorMessage);
                    }
                    uint udintVal = udintResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // 3000000000 gives "b2d05e00". Because the value widens to long, the top
                        // bit is never read as a sign.
                        return MyResult<string>.OK(Convert.ToString(udintVal, 16).ToString());
                    }
                    else
                    {
                        return MyResult<string>.OK(udintVal.ToString());
                    }

                // From UINT40 through ULINT the parsed value is a ulong. ulong neither has a
                // base-taking Convert.ToString overload nor widens to long, so these branches
                // format the value themselves.
                case "UINT40":
                    MyResult<ulong> uint40Result = EsiConvert.ToEsiUint40(esiRowData, minValue, maxValue);
                    if (!uint40Result.Result)
                    {
                        return MyResult<string>.Failure(uint40Result.ErrorMessage);
                    }
                    ulong uint40Val = uint40Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // The "X" format gives upper-case digits with a "0x" prefix, so 255 gives
                        // "0xFF" here but "ff" under USINT. Code that compares hex strings across
                        // types has to allow for both styles.
                        return MyResult<string>.OK($"0x{uint40Val:X}");
                    }
                    else
                    {
                        return MyResult<string>.OK(uint40Val.ToString());
                    }

                case "UINT48":
                    MyResult<ulong> uint48Result = EsiConvert.ToEsiUint48(esiRowData, minValue, maxValue);
                    if (!uint48Result.Result)
                    {
                        return MyResult<string>.Failure(uint48Result.ErrorMessage);
                    }
                    ulong uint48Val = uint48Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // For example, 281474976710655 gives "0xFFFFFFFFFFFF". Decimal output
                        // stays unprefixed digits.
                        return MyResult<string>.OK($"0x{uint48Val:X}");
                    }
                    else
                    {
                        return MyResult<string>.OK(uint48Val.ToString());
                    }

                case "UINT56":
                    MyResult<ulong> uint56Result = EsiConvert.ToEsiUint56(esiRowData, minValue, maxValue);
                    if (!uint56Result.Result)
                    {
                        return MyResult<string>.Failure(uint56Result.ErrorMessage);
                    }
                    ulong uint56Val = uint56Result.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // A value of 4096 gives "0x1000", with no zero padding to the type's
                        // width.
                        return MyResult<string>.OK($"0x{uint56Val:X}");
                    }
                    else
                    {
                        return MyResult<string>.OK(uint56Val.ToString());
                    }

                case "ULINT":
                    MyResult<ulong> ulintResult = EsiConvert.ToEsiUlint(esiRowData, minValue, maxValue);
                    if (!ulintResult.Result)
                    {
                        return MyResult<string>.Failure(ulintResult.ErrorMessage);
                    }
                    ulong ulintVal = ulintResult.ReturnValue;
                    if (valueType == ValueType.Hex)
                    {
                        // ulong.MaxValue gives "0xFFFFFFFFFFFFFFFF". Decimal output gives
                        // "18446744073709551615".
                        return MyResult<string>.OK($"0x{ulintVal:X}");
                    }
                    else
                    {
                        return MyResult<string>.OK(ulintVal.ToString());
                    }

                // REAL parses into a 32-bit float. Hex mode shows its raw IEEE 754 bit pattern,
                // not the number converted to hex.
                case "REAL":
                    MyResult<float> floatResult = EsiConvert.ToEsiReal(esiRowData, minValue, maxValue);
                    if (!floatResult.Result)
                    {
                        return MyResult<string>.Failure(floatResult.ErrorMessage);
                    }
                    float floatVal = floatResult.ReturnValue;
                    // GetBytes and ToUInt32 both use the machine's byte order, so the pair returns
                    // the single-precision bit pattern as an unsigned number. Widening it to long
                    // keeps that number non-negative; for example, -1.0f becomes 0xBF800000. The
                    // pattern is taken before the valueType check.
                    long floatLongValue = BitConverter.ToUInt32(BitConverter.GetBytes(floatVal), 0);
                    if (valueType == ValueType.Hex)
                    {
                        // "X" gives upper-case digits with no prefix and no padding: 1.0f gives
                        // "3F800000", -1.0f gives "BF800000" and 0.0f gives "0".
                        return MyResult<string>.OK(floatLongValue.ToString("X"));
                    }
                    else
                    {
                        // float.ToString() formats with the current culture, so the decimal
                        // separator may be a comma; 1.5 can come out as "1,5" on such systems.
                        return MyResult<string>.OK(floatVal.ToString());
                    }

                // LREAL parses into a 64-bit double and, like REAL, shows its IEEE 754 bit pattern
                // in hex mode.
                case "LREAL":
                    MyResult<double> doubleResult = EsiConvert.ToEsiLreal(esiRowData, minValue, maxValue);
                    if (!doubleResult.Result)
                    {
                        return MyResult<string>.Failure(doubleResult.ErrorMessage);
                    }
                    double doubleVal = doubleResult.ReturnValue;
                    // DoubleToInt64Bits copies the 64-bit pattern into a signed long without
                    // changing any bit: 1.0 gives 0x3FF0000000000000.
                    long doubleLongValue = BitConverter.DoubleToInt64Bits(doubleVal);
                    if (valueType == ValueType.Hex)
                    {
                        // "X" on a negative long prints two's complement, so negative doubles
                        // still show their raw pattern: -1.0 gives "BFF0000000000000", and 0.0
                        // gives "0".
                        return MyResult<string>.OK(doubleLongValue.ToString("X"));
                    }
                    else
                    {
                        // As with REAL, the decimal text depends on the current culture's number
                        // format.
                        return MyResult<string>.OK(doubleVal.ToString());
                    }

                // The message includes the trimmed, upper-cased name, so an input of "int64 " is
                // reported as 'INT64'.
                default:
                    return MyResult<string>.Failure($"Not support data type: '{baseDataType}' !");
            }
        }
    }
}
