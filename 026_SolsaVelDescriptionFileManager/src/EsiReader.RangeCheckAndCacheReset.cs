/*
 * Derives the legal value range of an ESI base data type as decimal text, and checks an input
 * value against such a range. It also clears or trims the class's static caches and forwards
 * resets and row deletions to EsiDbOperator. GetLimitByBaseDataType and CheckInputValueInRange
 * recognise the same type names after trimming and upper-casing. The range check hands each
 * numeric value to a type-specific EsiConvert method together with the textual min and max.
 * RemoveEsiRow reads the device record first and deletes the database row afterwards. ResetAll
 * empties the in-memory caches before resetting the database.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.ESI;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Xml.ESI;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// Returns the limits as strings so that one result type covers every integer width, the
        /// floating types and the STRING(n) form. For example "  uint " is trimmed and upper-cased
        /// to "UINT" and yields ("0", "65535"). A null, empty or blank name gives a Failure, and so
        /// does any name outside the cases below.
        /// </summary>
        internal static MyResult<(string minValue, string maxValue)> GetLimitByBaseDataType(string baseDataType)
        {
            // Both limits start empty, and only the matched case overwrites them. If a STRING(n)
            // count does not fit an Int32, both limits stay empty and the result is still OK.
            string minValue = string.Empty;
            string maxValue = string.Empty;

            // The null-conditional keeps a null name as null so the next check reports it.
            // Upper-casing with the invariant culture makes "dint" and "DINT" match the same case.
            baseDataType = baseDataType?.Trim().ToUpperInvariant();

            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult<(string minValue, string maxValue)>.Failure("Base data type is null or white space.");
            }
            switch (baseDataType)
            {
                // BOOLEAN Types
                case "BOOL":
                // BOOL and BIT share the two-value range 0 to 1.
                case "BIT":
                    minValue = "0";
                    maxValue = "1";
                    break;
                // BYTE, WORD and DWORD take the .NET unsigned ranges: 0..255, 0..65535 and
                // 0..4294967295.
                case "BYTE":
                    minValue = byte.MinValue.ToString();
                    maxValue = byte.MaxValue.ToString();
                    break;
                case "WORD":
                    minValue = ushort.MinValue.ToString();
                    maxValue = ushort.MaxValue.ToString();
                    break;
                case "DWORD":
                    minValue = uint.MinValue.ToString();
                    maxValue = uint.MaxValue.ToString();
                    break;
                // Each BITn case gives 0 to 2^n - 1. For example BIT5 gives 2^5 - 1 = 31. The cast
                // to byte only selects the ToString overload, and the decimal text comes out the
                // same.
                case "BIT1":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)1).ToString();
                    break;
                case "BIT2":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)3).ToString();
                    break;
                case "BIT3":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)7).ToString();
                    break;
                case "BIT4":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)15).ToString();
                    break;
                case "BIT5":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)31).ToString();
                    break;
                case "BIT6":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)63).ToString();
                    break;
                case "BIT7":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)127).ToString();
                    break;
                case "BIT8":
                    minValue = ((byte)0).ToString();
                    maxValue = ((byte)255).ToString();
                    break;
                // From BIT9 on, the maximum (511 and above) no longer fits a byte, so ushort is
                // used up to BIT16's 65535.
                case "BIT9":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)511).ToString();
                    break;
                case "BIT10":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)1023).ToString();
                    break;
                case "BIT11":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)2047).ToString();
                    break;
                case "BIT12":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)4095).ToString();
                    break;
                case "BIT13":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)8191).ToString();
                    break;
                case "BIT14":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)16383).ToString();
                    break;
                case "BIT15":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)32767).ToString();
                    break;
                case "BIT16":
                    minValue = ((ushort)0).ToString();
                    maxValue = ((ushort)65535).ToString();
                    break;
                // SINT, INT, DINT and LINT map to signed 8, 16, 32 and 64-bit ranges, for example
                // INT gives -32768..32767.
                case "SINT":
                    minValue = SByte.MinValue.ToString();
                    maxValue = SByte.MaxValue.ToString();
                    break;
                case "INT":
                    minValue = Int16.MinValue.ToString();
                    maxValue = Int16.MaxValue.ToString();
                    break;
                // Widths without a matching .NET type are written as literals. INT24 spans -2^23
                // to 2^23 - 1, that is -8388608 to 8388607.
                case "INT24":
                    minValue = "-8388608";
                    maxValue = "8388607";
                    break;
                case "DINT":
                    minValue = Int32.MinValue.ToString();
                    maxValue = Int32.MaxValue.ToString();
                    break;
                // INT40 spans -2^39 to 2^39 - 1. INT48 and INT56 follow the same rule with 2^47
                // and 2^55.
                case "INT40":
                    minValue = "-549755813888";
                    maxValue = "549755813887";
                    break;
                case "INT48":
                    minValue = "-140737488355328";
                    maxValue = "140737488355327";
                    break;
                case "INT56":
                    minValue = "-36028797018963968";
                    maxValue = "36028797018963967";
                    break;
                case "LINT":
                    minValue = Int64.MinValue.ToString();
                    maxValue = Int64.MaxValue.ToString();
                    break;
                // USINT, UINT, UDINT and ULINT are the unsigned 8, 16, 32 and 64-bit ranges. UINT
                // gives the same limits as WORD.
                case "USINT":
                    minValue = Byte.MinValue.ToString();
                    maxValue = Byte.MaxValue.ToString();
                    break;
                case "UINT":
                    minValue = UInt16.MinValue.ToString();
                    maxValue = UInt16.MaxValue.ToString();
                    break;
                // UINT24 is 2^24 - 1 = 16777215. UINT40, UINT48 and UINT56 are 2^40 - 1, 2^48 - 1
                // and 2^56 - 1 in the same way.
                case "UINT24":
                    minValue = "0";
                    maxValue = "16777215";
                    break;
                case "UDINT":
                    minValue = UInt32.MinValue.ToString();
                    maxValue = UInt32.MaxValue.ToString();
                    break;
                case "UINT40":
                    minValue = "0";
                    maxValue = "1099511627775";
                    break;
                case "UINT48":
                    minValue = "0";
                    maxValue = "281474976710655";
                    break;
                case "UINT56":
                    minValue = "0";
                    maxValue = "72057594037927935";
                    break;
                case "ULINT":
                    minValue = UInt64.MinValue.ToString();
                    maxValue = UInt64.MaxValue.ToString();
                    break;
                // REAL and LREAL take the full float and double ranges. ToString() without
                // arguments uses the current culture, so the exponent form and the decimal
                // separator follow that culture.
                case "REAL":
                    minValue = float.MinValue.ToString();
                    maxValue = float.MaxValue.ToString();
                    break;
                case "LREAL":
                    minValue = double.MinValue.ToString();
                    maxValue = double.MaxValue.ToString();
                    break;

                default:
                    // Any name outside the fixed list is tried as STRING(n), where n is one or
                    // more digits captured in group 1. The name has already been upper-cased, so
                    // "string(8)" also matches.
                    Match mStr = Regex.Match(baseDataType, @"^STRING\((\d+)\)");
                    if (mStr.Success)
                    {
                        // For a string type both limits are the character count itself. For
                        // example "STRING(16)" yields ("16", "16") rather than a numeric span.
                        if (Int32.TryParse(mStr.Groups[1].Value, out int value))
                        {
                            minValue = value.ToString();
                            maxValue = value.ToString();
                        }
                    }
                    else
                    {
                        // The message quotes the trimmed, upper-cased name rather than the
                        // caller's original text.
                        return MyResult<(string minValue, string maxValue)>.Failure($"Not support data type: '{baseDataType}' !");
                    }
                    break;
            }

            return MyResult<(string minValue, string maxValue)>.OK((minValue, maxValue));
        }

        /// <summary>
        /// Validates inputValue for the given base type by calling the matching EsiConvert method.
        /// Its Result is turned into a plain MyResult, and its ErrorMessage is passed through
        /// unchanged on failure. minValue and maxValue are passed through as text, in the same form
        /// GetLimitByBaseDataType produces. bitSize is read only in the STRING(n) branch.
        /// </summary>
        internal static MyResult CheckInputValueInRange(string baseDataType, string inputValue, string minValue, string maxValue, int bitSize = 0)
        {
            // This guard must come before Trim, because a null name would otherwise throw instead
            // of returning a Failure.
            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult.Failure("Data type is null or empty or white space.");
            }

            // Type names are normalised exactly as in GetLimitByBaseDataType, so both methods
            // accept the same spellings.
            var input = baseDataType.Trim().ToUpperInvariant();
            switch (input)
            {
                // BOOLEAN Types
                case "BOOL":
                // Boolean types ignore minValue and maxValue. The only check is whether the text
                // converts to an ESI boolean.
                case "BIT":
                    var bl = EsiConvert.ToEsiBool(inputValue);
                    if (bl.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bl.ErrorMessage);
                    }

                // From here each numeric case follows one pattern. It converts with the type's own
                // EsiConvert method, passing the bounds, and maps the outcome to OK or to Failure
                // with the converter's message.
                case "BYTE":
                    var bt = EsiConvert.ToEsiByte(inputValue, minValue, maxValue);
                    if (bt.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bt.ErrorMessage);
                    }

                case "WORD":
                    var wd = EsiConvert.ToEsiWord(inputValue, minValue, maxValue);
                    if (wd.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(wd.ErrorMessage);
                    }
                case "DWORD":
                    var dw = EsiConvert.ToEsiDword(inputValue, minValue, maxValue);
                    if (dw.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(dw.ErrorMessage);
                    }
                // Each BITn width has its own converter, so BIT1 through BIT16 are checked
                // separately with the bounds supplied by the caller.
                case "BIT1":
                    var bit1 = EsiConvert.ToEsiBit1(inputValue, minValue, maxValue);
                    if (bit1.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit1.ErrorMessage);
                    }
                case "BIT2":
                    var bit2 = EsiConvert.ToEsiBit2(inputValue, minValue, maxValue);
                    if (bit2.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit2.ErrorMessage);
                    }
                case "BIT3":
                    var bit3 = EsiConvert.ToEsiBit3(inputValue, minValue, maxValue);
                    if (bit3.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit3.ErrorMessage);
                    }
                case "BIT4":
                    var bit4 = EsiConvert.ToEsiBit4(inputValue, minValue, maxValue);
                    if (bit4.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit4.ErrorMessage);
                    }
                case "BIT5":
                    var bit5 = EsiConvert.ToEsiBit5(inputValue, minValue, maxValue);
                    if (bit5.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit5.ErrorMessage);
                    }
                case "BIT6":
                    var bit6 = EsiConvert.ToEsiBit6(inputValue, minValue, maxValue);
                    if (bit6.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit6.ErrorMessage);
                    }
                case "BIT7":
                    var bit7 = EsiConvert.ToEsiBit7(inputValue, minValue, maxValue);
                    if (bit7.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit7.ErrorMessage);
                    }
                case "BIT8":
                    var bit8 = EsiConvert.ToEsiBit8(inputValue, minValue, maxValue);
                    if (bit8.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit8.ErrorMessage);
                    }
                case "BIT9":
                    var bit9 = EsiConvert.ToEsiBit9(inputValue, minValue, maxValue);
                    if (bit9.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit9.ErrorMessage);
                    }
                case "BIT10":
                    var bit10 = EsiConvert.ToEsiBit10(inputValue, minValue, maxValue);
                    if (bit10.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit10.ErrorMessage);
                    }
                case "BIT11":
                    var bit11 = EsiConvert.ToEsiBit11(inputValue, minValue, maxValue);
                    if (bit11.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit11.ErrorMessage);
                    }
                case "BIT12":
                    var bit12 = EsiConvert.ToEsiBit12(inputValue, minValue, maxValue);
                    if (bit12.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit12.ErrorMessage);
                    }
                case "BIT13":
                    var bit13 = EsiConvert.ToEsiBit13(inputValue, minValue, maxValue);
                    if (bit13.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit13.ErrorMessage);
                    }
                case "BIT14":
                    var bit14 = EsiConvert.ToEsiBit14(inputValue, minValue, maxValue);
                    if (bit14.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit14.ErrorMessage);
                    }
                case "BIT15":
                    var bit15 = EsiConvert.ToEsiBit15(inputValue, minValue, maxValue);
                    if (bit15.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit15.ErrorMessage);
                    }
                case "BIT16":
                    var bit16 = EsiConvert.ToEsiBit16(inputValue, minValue, maxValue);
                    if (bit16.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(bit16.ErrorMessage);
                    }
                case "SINT":
                    var sint = EsiConvert.ToEsiSint(inputValue, minValue, maxValue);
                    if (sint.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(sint.ErrorMessage);
                    }
                case "INT":
                    var it = EsiConvert.ToEsiInt(inputValue, minValue, maxValue);
                    if (it.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(it.ErrorMessage);
                    }
                // The 24, 40, 48 and 56-bit integer types have dedicated converters as well, since
                // no built-in .NET type has those widths.
                case "INT24":
                    var it24 = EsiConvert.ToEsiInt24(inputValue, minValue, maxValue);
                    if (it24.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(it24.ErrorMessage);
                    }
                case "DINT":
                    var dint = EsiConvert.ToEsiDint(inputValue, minValue, maxValue);
                    if (dint.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(dint.ErrorMessage);
                    }
                case "INT40":
                    var int40 = EsiConvert.ToEsiInt40(inputValue, minValue, maxValue);
                    if (int40.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(int40.ErrorMessage);
                    }
                case "INT48":
                    var int48 = EsiConvert.ToEsiInt48(inputValue, minValue, maxValue);
                    if (int48.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(int48.ErrorMessage);
                    }
                case "INT56":
                    var int56 = EsiConvert.ToEsiInt56(inputValue, minValue, maxValue);
                    if (int56.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(int56.ErrorMessage);
                    }
                case "LINT":
                    var lint = EsiConvert.ToEsiLint(inputValue, minValue, maxValue);
                    if (lint.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(lint.ErrorMessage);
                    }
                case "USINT":
                    var usint = EsiConvert.ToEsiUsint(inputValue, minValue, maxValue);
                    if (usint.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(usint.ErrorMessage);
                    }
                case "UINT":
                    var uint16 = EsiConvert.ToEsiUint(inputValue, minValue, maxValue);
                    if (uint16.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint16.ErrorMessage);
                    }
                case "UINT24":
                    var uint24 = EsiConvert.ToEsiUint24(inputValue, minValue, maxValue);
                    if (uint24.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint24.ErrorMessage);
                    }
                case "UDINT":
                    var uint32 = EsiConvert.ToEsiUdint(inputValue, minValue, maxValue);
                    if (uint32.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint32.ErrorMessage);
                    }
                case "UINT40":
                    var uint40 = EsiConvert.ToEsiUint40(inputValue, minValue, maxValue);
                    if (uint40.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint40.ErrorMessage);
                    }
                case "UINT48":
                    var uint48 = EsiConvert.ToEsiUint48(inputValue, minValue, maxValue);
                    if (uint48.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint48.ErrorMessage);
                    }
                case "UINT56":
                    var uint56 = EsiConvert.ToEsiUint56(inputValue, minValue, maxValue);
                    if (uint56.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint56.ErrorMessage);
                    }
                case "ULINT":
                    var uint64 = EsiConvert.ToEsiUlint(inputValue, minValue, maxValue);
                    if (uint64.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(uint64.ErrorMessage);
                    }
                // REAL and LREAL are checked against textual bounds. Bounds produced under one
                // culture are parsed by the converter, so both sides depend on the same number
                // format.
                case "REAL":
                    var real = EsiConvert.ToEsiReal(inputValue, minValue, maxValue);
                    if (real.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(real.ErrorMessage);
                    }
                case "LREAL":
                    var lreal = EsiConvert.ToEsiLreal(inputValue, minValue, maxValue);
                    if (lreal.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(lreal.ErrorMessage);
                    }
                default:
                    // The STRING(n) pattern is the same as in GetLimitByBaseDataType, applied to
                    // the normalised name.
                    Match mStr = Regex.Match(input, @"^STRING\((\d+)\)");
                    if (mStr.Success)
                    {
                        // Integer division turns the bit size into whole bytes. For example
                        // bitSize 100 gives max 12. With the default bitSize of 0, max is 0, so
                        // every STRING(n) with n of at least 1 fails here.
                        int max = bitSize / 8;
                        if (Int32.TryParse(mStr.Groups[1].Value, out int length))
                        {
                            // The declared length is compared with the byte budget before the
                            // input is read. STRING(20) with bitSize 128 (max 16) fails even for
                            // an empty input value.
                            if (length > max)
                            {
                                return MyResult.Failure($"Input value: \"{inputValue}\" is out of range. Bit size is {bitSize}.");
                            }
                            // Once the declared length fits, the input text itself is checked
                            // against that length. For example STRING(16) with bitSize 128 passes
                            // the byte check and then ToEsiString is called with 16.
                            var str = EsiConvert.ToEsiString(inputValue, length);
                            if (str.Result)
                            {
                                return MyResult.OK();
                            }
                            else
                            {
                                return MyResult.Failure(str.ErrorMessage);
                            }
                        }
                        else
                        {
                            // This branch is reached only when the digit run in the type name is
                            // too large for an Int32. The message quotes the input value, not the
                            // type.
                            return MyResult.Failure($"Format incorrect! Input value: \"{inputValue}\"");
                        }
                    }
                    else
                    {
                        // Unlike the other failures, this message quotes the normalised type name.
                        return MyResult.Failure($"Not support data type: '{input}' !");
                    }
            }
        }

        /// <summary>
        /// Empties all six in-memory collections and nothing else. Database content is left as it
        /// is, so ResetAll is the call that resets both.
        /// </summary>
        internal static void ClearCache()
        {
            _cacheDeviceInfoMap.Clear();
            _cacheModuleInfoMap.Clear();
            _cacheDeviceObjectMap.Clear();
            _cacheProductInfoMap.Clear();
            _cacheDeviceSlotInfoMap.Clear();
            _cacheModuleList.Clear();
        }

        /// <summary>
        /// Removes one ESI device from the caches and then deletes its database row. Three maps are
        /// keyed by the device record returned from the lookup, while the product map is keyed by
        /// the numeric id. That is why the lookup runs first, while the row still exists.
        /// </summary>
        internal static void RemoveEsiRow(int esiDeviceID)
        {
            var result = EsiDbOperator.GetEsiDeviceByEsiDeviceId(esiDeviceID);
            // MyResult is tested directly as a condition here. If the lookup fails, no cache entry
            // is touched, but the row deletion below still runs.
            if (result)
            {
                _cacheDeviceInfoMap.Remove(result.ReturnValue);
                _cacheDeviceSlotInfoMap.Remove(result.ReturnValue);
                _cacheDeviceObjectMap.Remove(result.ReturnValue);
                // The product cache is keyed by the integer id, so it is cleared with esiDeviceID
                // rather than the looked-up record. The module map and module list are not changed
                // by this method.
                _cacheProductInfoMap.Remove(esiDeviceID);
            }

            // Deletion runs whether or not the lookup succeeded, so a device missing from the
            // lookup still has RemoveRow called for its id.
            EsiDbOperator.RemoveRow(esiDeviceID);
        }

        /// <summary>
        /// Clears memory first and then the database, so cached entries are gone by the time the
        /// database is reset.
        /// </summary>
        internal static void ResetAll()
        {
            ClearCache();
            EsiDbOperator.ResetAll();
        }

        /// <summary>
        /// Passes the file path to EsiParser and rewraps its result as
        /// MyResult&lt;EtherCATInfo&gt;. On failure only the error message is carried over, and on
        /// success the parsed EtherCATInfo is returned as the value.
        /// </summary>
        private static MyResult<EtherCATInfo> CheckEsiFileAndGetEtherCATInfo(string filePath)
        {
            var result = EsiParser.CheckEsiFileAndGetEtherCATInfo(filePath);
            if (!result.Result)
            {
                return MyResult<EtherCATInfo>.Failure(result.ErrorMessage);
            }

            return MyResult<EtherCATInfo>.OK(result.ReturnValue);
        }
    }
}
