/*
 * Reads ESI device data into two kinds of lookups and turns typed input into ENI value text. Slot
 * information for an IEsiDevice comes from GetEsiDeviceInfoByEsiDevice followed by
 * GetEsiDeviceSlotListByDevice. CoE object lists come from GetObjectDictionary, reading either the
 * dictionary of a device's first profile or that of a module found by its ident. Slot results and
 * non-empty device object lists are kept in static caches keyed by the IEsiDevice and shared by
 * every caller of this partial class, so later calls return the stored results.
 * GetEniValueByBaseDataType normalizes a base data type name and converts the input through the
 * matching EsiConvert method. It renders integers as upper-case hex, floating-point values as
 * their raw bits in hex, and STRING(n) values as the converter returns them.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.ESI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// Returns the slot information for an ESI device, computing it once per device and then
        /// serving it from _cacheDeviceSlotInfoMap. Each failure path returns a new empty
        /// EsiSlotInformation rather than null and carries no error message, so callers can use the
        /// result directly but learn nothing about why it is empty.
        /// </summary>
        public static EsiSlotInformation GetEsiDeviceSlotListByEsiDevice(IEsiDevice esiDevice)
        {
            // A null device is not cached; the empty result is created anew on every such call.
            if (esiDevice == null)
            {
                return new EsiSlotInformation();
            }
            // The cache lookup comes before any parsing, so a second call for the same device
            // object returns the stored result without looking the device up again.
            if (_cacheDeviceSlotInfoMap.ContainsKey(esiDevice))
            {
                return _cacheDeviceSlotInfoMap[esiDevice];
            }

            // Looks up the parsed device description for this ESI device; success is reported in
            // Result and the device is carried in ReturnValue.
            var result = GetEsiDeviceInfoByEsiDevice(esiDevice);

            // On failure nothing is cached, so a later call for the same device tries the lookup
            // again.
            if (!result.Result)
            {
                return new EsiSlotInformation();
            }
            var rtn_EsiDeviceSlotInfo = GetEsiDeviceSlotListByDevice(result.ReturnValue);
            // Stored even when the slot list turns out empty, so a device that resolved once is
            // never parsed again.
            _cacheDeviceSlotInfoMap.Add(esiDevice, rtn_EsiDeviceSlotInfo);
            return rtn_EsiDeviceSlotInfo;
        }

        /// <summary>
        /// Builds the CoE object list for a device from the dictionary of its first profile,
        /// caching non-empty lists under device.EsiDevice.
        /// </summary>
        public static List<ObjectInformation> GetObjectInfoDictionaryByDevice(IDevice device)
        {
            if (device == null)
            {
                return new List<ObjectInformation>();
            }

            // Both the mailbox and its Coe entry must be present, and these checks run before the
            // cache lookup, so a device lacking either always gets a new empty list.
            if (device.Mailbox == null)
            {
                return new List<ObjectInformation>();
            }
            if (device.Mailbox.Coe == null)
            {
                return new List<ObjectInformation>();
            }
            // The cache key is device.EsiDevice, not the device itself, so two IDevice objects
            // that share one EsiDevice share one cached list. The list returned is the stored
            // object, so changes a caller makes to it are seen by every later caller.
            if (_cacheDeviceObjectMap.ContainsKey(device.EsiDevice))
            {
                return _cacheDeviceObjectMap[device.EsiDevice];
            }

            // A missing or empty profile list gives an empty list, and that result is not cached.
            if (device.ProfileTypeList == null || !device.ProfileTypeList.Any())
            {
                return new List<ObjectInformation>();
            }

            // Only the first profile is read; any further profiles in ProfileTypeList are ignored.
            var profile = device.ProfileTypeList.First();

            if (profile.Dictionary == null)
            {
                return new List<ObjectInformation>();
            }

            // GetObjectDictionary does the parsing; its list is both returned and, when non-empty,
            // kept in the cache.
            var objectInfoList = GetObjectDictionary(profile.Dictionary);

            // Empty results are not cached, so a device whose dictionary yields no objects is
            // parsed again on every call.
            if (objectInfoList.Any())
            {
                _cacheDeviceObjectMap.Add(device.EsiDevice, objectInfoList);
            }

            return objectInfoList;
        }

        /// <summary>
        /// Builds the CoE object list for one module of a device, chosen by moduleIdent. There is
        /// no caching here, so each call parses the module dictionary again.
        /// </summary>
        public static List<ObjectInformation> GetObjectInfoDictionaryByModuleIdent(IDevice device, uint moduleIdent)
        {
            // device itself is dereferenced without a null check, so callers must pass a non-null
            // device; the ?. only covers a missing mailbox. The CoE requirement is checked on the
            // device, not on the module.
            if (device.Mailbox?.Coe == null)
            {
                return new List<ObjectInformation>();
            }

            // Finds the module with this ident under the device's ESI description; a failed lookup
            // gives an empty list.
            var result = GetEsiModuleInfo(device.EsiDevice, moduleIdent);
            if (!result.Result)
            {
                return new List<ObjectInformation>();
            }
            var module = result.ReturnValue;
            // The module must carry a profile with a dictionary. If either is missing the result
            // is an empty list, which callers cannot tell apart from a dictionary with no objects.
            if (module.Profile == null)
            {
                return new List<ObjectInformation>();
            }
            if (module.Profile.Dictionary == null)
            {
                return new List<ObjectInformation>();
            }

            return GetObjectDictionary(module.Profile.Dictionary);
        }

        /// <summary>
        /// Converts inputValue to the text used for an ENI value of the given base data type and
        /// reports failure through a message instead of throwing. The type name is matched after
        /// trimming and upper-casing, so " word " and "WORD" select the same branch.
        /// </summary>
        public static MyResult<string> GetEniValueByBaseDataType(string baseDataType, string inputValue)
        {
            // Normalization is why every case label below is upper case; a new label written in
            // lower case would never match. A null type stays null through ?. and is caught by the
            // check that follows.
            baseDataType = baseDataType?.Trim().ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult<string>.Failure("Base data type is null or white space.");
            }
            switch (baseDataType)
            {
                // BOOL and BIT share one branch and give "1" or "0" rather than hex; which inputs
                // count as true is decided by EsiConvert.ToEsiBool.
                case "BOOL":
                case "BIT":
                    {
                        var ret1 = EsiConvert.ToEsiBool(inputValue);
                        if (ret1.Result)
                        {
                            if (ret1.ReturnValue)
                            {
                                return MyResult<string>.OK("1");
                            }
                            else
                            {
                                return MyResult<string>.OK("0");
                            }
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // Integer branches format with "X", which gives upper-case hex with no prefix and
                // no leading zeros, so a BYTE of 10 becomes "A" and a WORD of 255 becomes "FF".
                // Each type's range check is left to its EsiConvert method, and that method's
                // error message is passed on unchanged.
                case "BYTE":
                    {
                        var ret1 = EsiConvert.ToEsiByte(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "WORD":
                    {
                        var ret1 = EsiConvert.ToEsiWord(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }

                case "DWORD":
                    {
                        var ret1 = EsiConvert.ToEsiDword(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // BIT1 to BIT16 each call their own converter but share the same hex output; for
                // example a BIT4 value of 12 becomes "C". The width limit for each is enforced
                // inside EsiConvert, not here.
                case "BIT1":
                    {
                        var ret1 = EsiConvert.ToEsiBit1(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT2":
                    {
                        var ret1 = EsiConvert.ToEsiBit2(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT3":
                    {
                        var ret1 = EsiConvert.ToEsiBit3(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT4":
                    {
                        var ret1 = EsiConvert.ToEsiBit4(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT5":
                    {
                        var ret1 = EsiConvert.ToEsiBit5(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT6":
                    {
                        var ret1 = EsiConvert.ToEsiBit6(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT7":
                    {
                        var ret1 = EsiConvert.ToEsiBit7(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT8":
                    {
                        var ret1 = EsiConvert.ToEsiBit8(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT9":
                    {
                        var ret1 = EsiConvert.ToEsiBit9(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT10":
                    {
                        var ret1 = EsiConvert.ToEsiBit10(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT11":
                    {
                        var ret1 = EsiConvert.ToEsiBit11(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT12":
                    {
                        var ret1 = EsiConvert.ToEsiBit12(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT13":
                    {
                        var ret1 = EsiConvert.ToEsiBit13(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT14":
                    {
                        var ret1 = EsiConvert.ToEsiBit14(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT15":
                    {
                        var ret1 = EsiConvert.ToEsiBit15(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "BIT16":
                    {
                        var ret1 = EsiConvert.ToEsiBit16(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // For signed types the hex comes from the value's own ToString("X"). For a
                // negative number this prints the two's complement at the width of the returned
                // .NET type, so the digit count of a negative result follows that type rather than
                // the ESI type name.
                case "SINT":
                    {
                        var ret1 = EsiConvert.ToEsiSint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "INT":
                    {
                        var ret1 = EsiConvert.ToEsiInt(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // INT24, INT40, INT48 and INT56 follow the same pattern. Their values are held in
                // whatever .NET type the converter returns, and the hex of a negative value
                // reflects that type's width.
                case "INT24":
                    {

                        var ret1 = EsiConvert.ToEsiInt24(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "DINT":
                    {
                        var ret1 = EsiConvert.ToEsiDint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "INT40":
                    {
                        var ret1 = EsiConvert.ToEsiInt40(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "INT48":
                    {
                        var ret1 = EsiConvert.ToEsiInt48(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "INT56":
                    {
                        var ret1 = EsiConvert.ToEsiInt56(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "LINT":
                    {
                        var ret1 = EsiConvert.ToEsiLint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // USINT and UINT24 name their locals the other way round from the other branches,
                // but the steps are the same: convert, then format as hex.
                case "USINT":
                    {
                        var result = EsiConvert.ToEsiUsint(inputValue);
                        if (result.Result)
                        {
                            var ret1 = result.ReturnValue.ToString("X");
                            return MyResult<string>.OK(ret1);
                        }
                        else
                        {
                            return MyResult<string>.Failure(result.ErrorMessage);
                        }
                    }
                case "UINT":
                    {
                        var ret1 = EsiConvert.ToEsiUint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "UINT24":
                    {
                        var result = EsiConvert.ToEsiUint24(inputValue);
                        if (result.Result)
                        {
                            var ret1 = result.ReturnValue.ToString("X");
                            return MyResult<string>.OK(ret1);
                        }
                        else
                        {
                            return MyResult<string>.Failure(result.ErrorMessage);
                        }
                    }
                case "UDINT":
                    {
                        var ret1 = EsiConvert.ToEsiUdint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "UINT40":
                    {
                        var ret1 = EsiConvert.ToEsiUint40(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "UINT48":
                    {
                        var ret1 = EsiConvert.ToEsiUint48(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                case "UINT56":
                    {
                        var ret1 = EsiConvert.ToEsiUint56(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // ULINT is the widest unsigned case; for example 4294967296 becomes "100000000".
                case "ULINT":
                    {
                        var ret1 = EsiConvert.ToEsiUlint(inputValue);
                        if (ret1.Result)
                        {
                            var result = ret1.ReturnValue.ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // REAL is rendered by its bit pattern, not its numeric value: the converted
                // number's bytes are reread as a 32-bit integer and printed in hex. For a
                // single-precision 1.0 the text is "3F800000", and for -2.0 it is "C0000000".
                // GetBytes and ToInt32 both use the machine's byte order, so the round trip keeps
                // the bit pattern.
                case "REAL":
                    {
                        var ret1 = EsiConvert.ToEsiReal(inputValue);
                        if (ret1.Result)
                        {
                            var result = BitConverter.ToInt32(BitConverter.GetBytes(ret1.ReturnValue), 0).ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // LREAL likewise prints the 64 raw bits of the double, so 1.0 becomes
                // "3FF0000000000000". Because "X" drops leading zeros, 0.0 gives just "0", here
                // and in REAL.
                case "LREAL":
                    {
                        var ret1 = EsiConvert.ToEsiLreal(inputValue);
                        if (ret1.Result)
                        {
                            var result = BitConverter.DoubleToInt64Bits(ret1.ReturnValue).ToString("X");
                            return MyResult<string>.OK(result);
                        }
                        else
                        {
                            return MyResult<string>.Failure(ret1.ErrorMessage);
                        }
                    }
                // Any other name is accepted only if it starts with STRING(n). The pattern is
                // anchored at the start but not at the end, so text after the closing parenthesis
                // is ignored, and upper-casing lets "string(8)" match too.
                default:
                    if (Regex.Match(baseDataType, @"^STRING\((\d+)\)").Success)
                    {
                        // The same pattern is run a second time to read the digits. A digit run
                        // too large for an int makes TryParse fail, and that case returns a
                        // "Format incorrect" message that quotes the input value rather than the
                        // type name.
                        if (int.TryParse(Regex.Match(baseDataType, @"^STRING\((\d+)\)").Groups[1].Value, out int length))
                        {
                            // The parsed length, for example 8 for STRING(8), is handed to
                            // ToEsiString, which decides how the text is checked. Its result is
                            // returned as is, with no hex formatting applied here.
                            var ret1 = EsiConvert.ToEsiString(inputValue, length);

                            if (ret1.Result)
                            {
                                return MyResult<string>.OK(ret1.ReturnValue);
                            }
                            else
                            {
                                return MyResult<string>.Failure(ret1.ErrorMessage);
                            }
                        }
                        else
                        {
                            return MyResult<string>.Failure("Format incorrect! Input value: \"" + inputValue + "\"");
                        }
                    }
                    else
                    {
                        // The message shows the trimmed, upper-cased type name, not the caller's
                        // original spelling.
                        return MyResult<string>.Failure("Not support data type: '" + baseDataType + "' !");
                    }
            }

        }
    }
}
