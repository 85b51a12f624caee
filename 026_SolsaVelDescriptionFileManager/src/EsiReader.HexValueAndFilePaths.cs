/*
 * Turns a text value from a description file into a fixed-width uppercase hex string chosen by a
 * named base data type, and looks up description file paths through EsiDbOperator.
 * GetHexStringValue normalizes the type name, picks a branch, parses the text with the matching
 * EsiConvert method and formats the parsed number with a width set by the C# type it comes back
 * as. Multi-byte results can be passed through a byte reversal first, controlled by one flag. Each
 * outcome, success or failure, is returned as a MyResult rather than thrown. The path methods
 * resolve a device to an id, then hand the id to the database layer.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Parser.ESI;
using SolsaVel.DescriptionFile.RepositoryOperator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// Returns OK with the hex text, or Failure with a message. The message comes from the
        /// EsiConvert parser, or from this method when the type is blank or unknown.
        /// isNeedToReverse defaults to true, so callers get reversed byte order unless they opt
        /// out. It only changes the byte array branch and the branches whose value is wider than
        /// one byte. BOOL, BIT, BYTE, BIT1 to BIT8, SINT, USINT and STRING(n) ignore it.
        /// </summary>
        public static MyResult<string> GetHexStringValue(string baseDataType, string inputValue, bool isNeedToReverse = true)
        {
            // The type name is normalized before the switch, so " word " and "Word" both reach
            // case "WORD", and "string(8)" reaches the STRING pattern. The null-conditional keeps
            // a null type from throwing here, and the check below turns it into a Failure.
            baseDataType = baseDataType?.Trim().ToUpperInvariant();

            // This check catches null, empty and whitespace-only names, since Trim has already
            // reduced whitespace to an empty string.
            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult<string>.Failure("Base data type is null or white space.");
            }

            // The case labels must be written in upper case, because the name has already been
            // upper-cased and the switch compares strings exactly.
            switch (baseDataType)
            {
                // The byte array is reversed as a whole sequence, not per element. For example,
                // parsed bytes 12 34 56 become "563412" when reversed and "123456" when not. The
                // output is two hex digits per byte with no separator. An empty array gives an
                // empty string inside an OK result.
                case "BYTE ARRAY":
                    {
                        MyResult<byte[]> bytesValue = EsiConvert.ToEsiByteArray(inputValue);

                        if (bytesValue.Result == true)
                        {
                            // LINQ Reverse builds a new sequence, so the array returned by the
                            // parser is left untouched in either case.
                            byte[] reservedBytes = isNeedToReverse == true ? bytesValue.ReturnValue.Reverse().ToArray() : bytesValue.ReturnValue;

                            // "X2" always gives two digits, so byte 0x0A is written as "0A" and
                            // every byte adds exactly two characters.
                            return MyResult<string>.OK(string.Join(string.Empty, reservedBytes.Select(x => x.ToString("X2"))));
                        }

                        return MyResult<string>.Failure(bytesValue.ErrorMessage);
                    }
                // BOOL and BIT share one branch and yield a single character, "1" or "0", not a
                // two-digit hex byte.
                case "BOOL":
                case "BIT":
                    {
                        MyResult<bool> boolValue = EsiConvert.ToEsiBool(inputValue);

                        if (boolValue.Result == true)
                        {
                            return MyResult<string>.OK(boolValue.ReturnValue == true ? "1" : "0");
                        }

                        return MyResult<string>.Failure(boolValue.ErrorMessage);
                    }
                // Single-byte types are never reversed, because one byte has no order to swap; 5
                // is written as "05".
                case "BYTE":
                    {
                        MyResult<byte> byteValue = EsiConvert.ToEsiByte(inputValue);

                        if (byteValue.Result == true)
                        {
                            return MyResult<string>.OK(byteValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(byteValue.ErrorMessage);
                    }
                // From here, each branch's format width matches its C# type: ushort uses "X4",
                // uint "X8" and ulong "X16". The output length is therefore fixed per type,
                // whatever the value.
                case "WORD":
                    {
                        MyResult<ushort> wordValue = EsiConvert.ToEsiWord(inputValue);

                        if (wordValue.Result == true)
                        {
                            // The reversal is applied to the number itself, before formatting, so
                            // the hex digits come out in the order ReverseBytes returns.
                            ushort reservedValue = isNeedToReverse == true ? wordValue.ReturnValue.ReverseBytes() : wordValue.ReturnValue;

                            // "X4" pads to four digits, so 0x00AB is written as "00AB" before any
                            // reversal takes effect on the value.
                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(wordValue.ErrorMessage);
                    }
                // DWORD follows the same pattern as WORD, but with a uint and eight hex digits.
                case "DWORD":
                    {
                        MyResult<uint> dwordValue = EsiConvert.ToEsiDword(inputValue);

                        if (dwordValue.Result == true)
                        {
                            uint reservedValue = isNeedToReverse == true ? dwordValue.ReturnValue.ReverseBytes() : dwordValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(dwordValue.ErrorMessage);
                    }
                // BIT1 to BIT8 each call their own parser, but all return a byte. They are written
                // as two hex digits and never reversed; for example, a value of 3 gives "03".
                case "BIT1":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit1(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT2":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit2(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT3":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit3(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT4":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit4(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT5":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit5(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT6":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit6(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT7":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit7(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT8":
                    {
                        MyResult<byte> bitValue = EsiConvert.ToEsiBit8(inputValue);

                        if (bitValue.Result == true)
                        {
                            return MyResult<string>.OK(bitValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                // BIT9 to BIT16 come back as ushort, so they are written like WORD: four digits,
                // reversed when the flag is set, even for BIT9, which fits in fewer bits.
                case "BIT9":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit9(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT10":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit10(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT11":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit11(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT12":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit12(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT13":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit13(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT14":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit14(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT15":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit15(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                case "BIT16":
                    {
                        MyResult<ushort> bitValue = EsiConvert.ToEsiBit16(inputValue);

                        if (bitValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? bitValue.ReturnValue.ReverseBytes() : bitValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(bitValue.ErrorMessage);
                    }
                // The signed byte is cast to byte before formatting, so its two's complement bits
                // are shown. In the default unchecked context, -1 becomes 255 and is written as
                // "FF".
                case "SINT":
                    {
                        MyResult<sbyte> sbyteValue = EsiConvert.ToEsiSint(inputValue);

                        if (sbyteValue.Result == true)
                        {
                            return MyResult<string>.OK(((byte)sbyteValue.ReturnValue).ToString("X2"));
                        }

                        return MyResult<string>.Failure(sbyteValue.ErrorMessage);
                    }
                // The signed value goes through ushort, because ReverseBytes is called on the
                // unsigned type here. It is cast back to short afterwards, and formatting a short
                // with "X4" shows its 16-bit pattern; for example, -1 gives "FFFF".
                case "INT":
                    {
                        MyResult<short> intValue = EsiConvert.ToEsiInt(inputValue);

                        if (intValue.Result == true)
                        {
                            // The short and ushort casts keep all 16 bits, so the round trip
                            // changes only the byte order, not the bit pattern.
                            short reservedValue = isNeedToReverse == true ? (short)((ushort)intValue.ReturnValue).ReverseBytes() : intValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(intValue.ErrorMessage);
                    }
                // A 24-bit value is carried in an int, so it is reversed and formatted as a full
                // 32-bit value. The output always has eight digits, not six.
                case "INT24":
                    {
                        MyResult<int> int24Value = EsiConvert.ToEsiInt24(inputValue);

                        if (int24Value.Result == true)
                        {
                            int reservedValue = isNeedToReverse == true ? (int)((uint)int24Value.ReturnValue).ReverseBytes() : int24Value.ReturnValue;

                            // A negative int formats as its 32-bit pattern; for example, -2 gives
                            // "FFFFFFFE" before reversal.
                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(int24Value.ErrorMessage);
                    }
                case "DINT":
                    {
                        MyResult<int> dintValue = EsiConvert.ToEsiDint(inputValue);

                        if (dintValue.Result == true)
                        {
                            int reservedValue = isNeedToReverse == true ? (int)((uint)dintValue.ReturnValue).ReverseBytes() : dintValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(dintValue.ErrorMessage);
                    }
                // INT40, INT48 and INT56 are carried in a long, so each is reversed across all
                // eight bytes and written as sixteen digits. LINT follows the same pattern.
                case "INT40":
                    {
                        MyResult<long> int40Value = EsiConvert.ToEsiInt40(inputValue);

                        if (int40Value.Result == true)
                        {
                            long reservedValue = isNeedToReverse == true ? (long)((ulong)int40Value.ReturnValue).ReverseBytes() : int40Value.ReturnValue;

                            // The ulong round trip keeps the 64-bit pattern, so only the byte
                            // order can change.
                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(int40Value.ErrorMessage);
                    }
                case "INT48":
                    {
                        MyResult<long> int48Value = EsiConvert.ToEsiInt48(inputValue);

                        if (int48Value.Result == true)
                        {
                            long reservedValue = isNeedToReverse == true ? (long)((ulong)int48Value.ReturnValue).ReverseBytes() : int48Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(int48Value.ErrorMessage);
                    }
                case "INT56":
                    {
                        MyResult<long> int56Value = EsiConvert.ToEsiInt56(inputValue);

                        if (int56Value.Result == true)
                        {
                            long reservedValue = isNeedToReverse == true ? (long)((ulong)int56Value.ReturnValue).ReverseBytes() : int56Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(int56Value.ErrorMessage);
                    }
                case "LINT":
                    {
                        MyResult<long> lintValue = EsiConvert.ToEsiLint(inputValue);

                        if (lintValue.Result == true)
                        {
                            long reservedValue = isNeedToReverse == true ? (long)((ulong)lintValue.ReturnValue).ReverseBytes() : lintValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(lintValue.ErrorMessage);
                    }
                // USINT is formatted like BYTE: two digits and no reversal.
                case "USINT":
                    {
                        MyResult<byte> ubyteValue = EsiConvert.ToEsiUsint(inputValue);

                        if (ubyteValue.Result == true)
                        {
                            return MyResult<string>.OK(ubyteValue.ReturnValue.ToString("X2"));
                        }

                        return MyResult<string>.Failure(ubyteValue.ErrorMessage);
                    }
                case "UINT":
                    {
                        MyResult<ushort> uintValue = EsiConvert.ToEsiUint(inputValue);

                        if (uintValue.Result == true)
                        {
                            ushort reservedValue = isNeedToReverse == true ? uintValue.ReturnValue.ReverseBytes() : uintValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X4"));
                        }

                        return MyResult<string>.Failure(uintValue.ErrorMessage);
                    }
                // UINT24 comes back as uint, so it is reversed and written over four bytes (eight
                // digits), like UDINT. The 40-, 48- and 56-bit unsigned types below use the full
                // eight-byte ulong width in the same way.
                case "UINT24":
                    {
                        MyResult<uint> uint24Value = EsiConvert.ToEsiUint24(inputValue);

                        if (uint24Value.Result == true)
                        {
                            uint reservedValue = isNeedToReverse == true ? uint24Value.ReturnValue.ReverseBytes() : uint24Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(uint24Value.ErrorMessage);
                    }
                case "UDINT":
                    {
                        MyResult<uint> udintValue = EsiConvert.ToEsiUdint(inputValue);

                        if (udintValue.Result == true)
                        {
                            uint reservedValue = isNeedToReverse == true ? udintValue.ReturnValue.ReverseBytes() : udintValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(udintValue.ErrorMessage);
                    }
                case "UINT40":
                    {
                        MyResult<ulong> uint40Value = EsiConvert.ToEsiUint40(inputValue);

                        if (uint40Value.Result == true)
                        {
                            ulong reservedValue = isNeedToReverse == true ? uint40Value.ReturnValue.ReverseBytes() : uint40Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(uint40Value.ErrorMessage);
                    }
                case "UINT48":
                    {
                        MyResult<ulong> uint48Value = EsiConvert.ToEsiUint48(inputValue);

                        if (uint48Value.Result == true)
                        {
                            ulong reservedValue = isNeedToReverse == true ? uint48Value.ReturnValue.ReverseBytes() : uint48Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(uint48Value.ErrorMessage);
                    }
                case "UINT56":
                    {
                        MyResult<ulong> uint56Value = EsiConvert.ToEsiUint56(inputValue);

                        if (uint56Value.Result == true)
                        {
                            ulong reservedValue = isNeedToReverse == true ? uint56Value.ReturnValue.ReverseBytes() : uint56Value.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(uint56Value.ErrorMessage);
                    }
                case "ULINT":
                    {
                        MyResult<ulong> ulintValue = EsiConvert.ToEsiUlint(inputValue);

                        if (ulintValue.Result == true)
                        {
                            ulong reservedValue = isNeedToReverse == true ? ulintValue.ReturnValue.ReverseBytes() : ulintValue.ReturnValue;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(ulintValue.ErrorMessage);
                    }
                // REAL is written as its raw IEEE 754 single-precision bits, not its decimal
                // value. For example, 1.0f has bits 0x3F800000, which gives "3F800000" when the
                // flag is false.
                case "REAL":
                    {
                        MyResult<float> floatValue = EsiConvert.ToEsiReal(inputValue);

                        if (floatValue.Result == true)
                        {
                            // GetBytes and ToUInt32 use the same machine byte order, so this round
                            // trip reinterprets the float's bits as a uint without changing them.
                            uint realBits = BitConverter.ToUInt32(BitConverter.GetBytes(floatValue.ReturnValue), 0);
                            uint reservedValue = isNeedToReverse == true ? realBits.ReverseBytes() : realBits;

                            return MyResult<string>.OK(reservedValue.ToString("X8"));
                        }

                        return MyResult<string>.Failure(floatValue.ErrorMessage);
                    }
                // LREAL is written as its raw IEEE 754 double-precision bits over sixteen digits;
                // for example, 1.0 gives "3FF0000000000000" when the flag is false.
                case "LREAL":
                    {
                        MyResult<double> doubleValue = EsiConvert.ToEsiLreal(inputValue);

                        if (doubleValue.Result == true)
                        {
                            // DoubleToInt64Bits returns the bit pattern as a long, and the cast to
                            // ulong keeps those 64 bits, so negative doubles do not lose their
                            // sign bit.
                            ulong lrealBits = (ulong)BitConverter.DoubleToInt64Bits(doubleValue.ReturnValue);
                            ulong reservedValue = isNeedToReverse == true ? lrealBits.ReverseBytes() : lrealBits;

                            return MyResult<string>.OK(reservedValue.ToString("X16"));
                        }

                        return MyResult<string>.Failure(doubleValue.ErrorMessage);
                    }
                // Names that match no fixed label land here, where only the STRING(n) form is
                // accepted.
                default:
                    {
                        // The pattern is anchored only at the start, so "STRING(10)" matches, and
                        // so does any name that begins with it and has extra text after the
                        // closing parenthesis.
                        if (Regex.Match(baseDataType, @"^STRING\((\d+)\)").Success == true)
                        {
                            // The length is taken from the first capture group. TryParse fails
                            // when the digits are too many for an int, for example
                            // "STRING(99999999999)". That case falls through to the "Format
                            // incorrect!" failure below.
                            if (int.TryParse(Regex.Match(baseDataType, @"^STRING\((\d+)\)").Groups[1].Value, out int length) == true)
                            {
                                // The string branch returns what ToEsiString produces, without any
                                // reversal or hex formatting applied here.
                                MyResult<string> strValue = EsiConvert.ToEsiString(inputValue, length);

                                if (strValue.Result == true)
                                {
                                    return MyResult<string>.OK(strValue.ReturnValue);
                                }

                                return MyResult<string>.Failure(strValue.ErrorMessage);
                            }

                            // This failure is reached only when the STRING pattern matched but its
                            // length did not parse as an int. The message quotes inputValue, not
                            // the type name.
                            return MyResult<string>.Failure($"Format incorrect! Input value: \"{inputValue}\"");
                        }

                        // Any other type name is rejected with its normalized, upper-cased text in
                        // the message.
                        return MyResult<string>.Failure($"Not support data type: '{baseDataType}' !");
                    }
            }
        }

        /// <summary>
        /// Resolves a device description to its file path in two steps: first the device id, then
        /// the path for that id.
        /// </summary>
        public static MyResult<string> GetEsiFilePathByEsiDevice(IEsiDevice esiDevice)
        {
            // If the id lookup fails, the path lookup is not attempted.
            MyResult<int> result = GetEsiDeviceIdByEsiDevice(esiDevice);

            if (result.Result == false)
            {
                return MyResult<string>.Failure(result.ErrorMessage);
            }

            // The id is passed on only after a successful lookup. The result of the path lookup,
            // success or failure, is returned unchanged.
            return GetEsiFilePathByEsiDeviceId(result.ReturnValue);
        }

        /// <summary>
        /// A direct pass-through to the database layer. Any lookup rule for an unknown id is
        /// decided by EsiDbOperator, not here.
        /// </summary>
        public static MyResult<string> GetEsiFilePathByEsiDeviceId(int esiDeviceId)
        {
            return EsiDbOperator.GetEsiFilePathByEsiDeviceId(esiDeviceId);
        }

        /// <summary>
        /// Returns the collection from EsiDbOperator as it is, typed as read-only, so callers
        /// cannot add or remove entries through this reference.
        /// </summary>
        public static IReadOnlyCollection<string> GetEsiFilesPath()
        {
            return EsiDbOperator.GetEsiFilesPath();
        }

    }
}
