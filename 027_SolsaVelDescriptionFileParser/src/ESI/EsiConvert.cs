/*
 * Converts ESI description-file values, given either as generated XML enum types or as attribute
 * strings, into the program's own enums and checked numeric values. The enum mappings are plain
 * switches that throw ArgumentException for any member they do not list. The string-to-number
 * methods report failure through MyResult, except ParseHexDecValue, which throws. Each numeric
 * ToEsi method parses the optional minimum and maximum strings first, then the value, and then
 * checks it against those bounds inclusively. The narrower widths (BitN, Int24 to Int56, Uint24 to
 * Uint56) only fill in default bounds before handing off to the 8-, 16-, 32- or 64-bit method.
 * Integer text goes through the private TryParse helpers at the end, which read a leading "0x" as
 * hexadecimal and anything else as decimal in the current culture.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.Language;
using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Parser.ESI
{
    /// <summary>
    /// Has no fields, so each method works only from its arguments and, for decimal parsing, the
    /// current thread culture.
    /// </summary>
    public static class EsiConvert
    {
        /// <summary>
        /// Returns the name text paired with a language id taken from LcId; e.g. LcId "1031" gives
        /// 1031, while "0", "", null or "abc" all give the fallback 1033.
        /// </summary>
        public static (string nameValue, int langId) GetNameByNameType(NameType nameType)
        {
            int lcid = 0;
            var result = int.TryParse(nameType.LcId, out var tLcid);
            // int.TryParse returns false for null or non-numeric text, and zero is handled the
            // same as a parse failure, so both take the fallback.
            if (result && tLcid != 0)
            {
                lcid = tLcid;
            }
            else
            {
                lcid = 1033;
            }
            // Value is passed through as it is, including null.
            return (nameType.Value, lcid);
        }

        /// <summary>
        /// Formats a byte array as a 0x-prefixed hex string using the ByteArrayToHexString
        /// extension; an empty array yields an empty string with no prefix rather than a bare "0x".
        /// </summary>
        public static string ParseHexBinaryToHexString(byte[] byteArray)
        {
            if (byteArray.Length == 0)
            {
                return string.Empty;
            }

            string hexString = byteArray.ByteArrayToHexString();
            return "0x" + hexString;
        }

        /// <summary>
        /// Throwing counterpart of ParseHexDecValueToDecimal: both use TryParseHexDecValue, so
        /// "0x1F", "#x1F" and "31" all give 31; here a parse failure raises FormatException naming
        /// the input.
        /// </summary>
        public static ulong ParseHexDecValue(string str)
        {
            if (TryParseHexDecValue(str, out ulong result))
            {
                return result;
            }
            else
            {
                throw new FormatException("Input string was not in a correct format: " + str);
            }
        }

        /// <summary>
        /// Same parse as ParseHexDecValue, but failure is returned as a MyResult carrying the
        /// message instead of an exception.
        /// </summary>
        public static MyResult<ulong> ParseHexDecValueToDecimal(string str)
        {
            if (TryParseHexDecValue(str, out ulong result))
            {
                return MyResult<ulong>.OK(result);
            }
            else
            {
                return MyResult<ulong>.Failure("Input string was not in a correct format: " + str);
            }
        }

        /// <summary>
        /// Picks the physics type from the first character only, and case-sensitively: "YY" gives
        /// MII, "KY" gives EBUS, and "y" or a string with a leading space gives None.
        /// </summary>
        public static PhysicsType ToPhysicsType(string str)
        {
            // Guards Substring(0, 1), which would throw on null or empty input; whitespace-only
            // text also maps to None.
            if (string.IsNullOrWhiteSpace(str))
            {
                return PhysicsType.None;
            }

            switch (str.Substring(0, 1))
            {
                case "Y":
                    return PhysicsType.MII;
                case "H":
                    return PhysicsType.MII_FastHotConnect;
                case "K":
                    return PhysicsType.EBUS;
                default:
                    return PhysicsType.None;
            }
        }

        #region ToTransition

        /// <summary>
        /// Maps the module-level CoE init command transition one-to-one onto the shared Transition
        /// enum; any value outside the six listed members, such as an integer cast to the enum,
        /// throws ArgumentException.
        /// </summary>
        public static Transition ToTransition(ModuleTypeMailboxCoEInitCmdTransition transition)
        {
            switch (transition)
            {
                case ModuleTypeMailboxCoEInitCmdTransition.IP:
                    return Transition.IP;
                case ModuleTypeMailboxCoEInitCmdTransition.PS:
                    return Transition.PS;
                case ModuleTypeMailboxCoEInitCmdTransition.SI:
                    return Transition.SI;
                case ModuleTypeMailboxCoEInitCmdTransition.SO:
                    return Transition.SO;
                case ModuleTypeMailboxCoEInitCmdTransition.OP:
                    return Transition.OP;
                case ModuleTypeMailboxCoEInitCmdTransition.OS:
                    return Transition.OS;
                default:
                    throw new ArgumentException("Unknown Transition: " + transition.ToString());
            }
        }

        /// <summary>
        /// Device-level twin of the module overload: the two XML enum types are distinct, so each
        /// needs its own switch, and a change to one mapping must be mirrored in the other.
        /// </summary>
        public static Transition ToTransition(DeviceTypeMailboxCoEInitCmdTransition transition)
        {
            switch (transition)
            {
                case DeviceTypeMailboxCoEInitCmdTransition.IP:
                    return Transition.IP;
                case DeviceTypeMailboxCoEInitCmdTransition.PS:
                    return Transition.PS;
                case DeviceTypeMailboxCoEInitCmdTransition.SI:
                    return Transition.SI;
                case DeviceTypeMailboxCoEInitCmdTransition.SO:
                    return Transition.SO;
                case DeviceTypeMailboxCoEInitCmdTransition.OP:
                    return Transition.OP;
                case DeviceTypeMailboxCoEInitCmdTransition.OS:
                    return Transition.OS;
                default:
                    throw new ArgumentException("Unknown Transition: " + transition.ToString());
            }
        }

        #endregion

        #region ToPdoSwapData

        /// <summary>
        /// Only these three swap-data values convert; any other value throws ArgumentException, so
        /// the caller has to decide what an absent attribute means.
        /// </summary>
        public static PdoSwapData ToPdoSwapData(EntryTypeDataTypeSwapData swapData)
        {
            switch (swapData)
            {
                case EntryTypeDataTypeSwapData.BYTE:
                    return PdoSwapData.Swap_HB_LB;
                case EntryTypeDataTypeSwapData.WORD:
                    return PdoSwapData.Swap_HW_LW;
                case EntryTypeDataTypeSwapData.DWORD:
                    return PdoSwapData.Swap_HB_LB_HW_LW;
                default:
                    throw new ArgumentException("Unknown SwapData: " + swapData.ToString());
            }
        }

        #endregion

        #region ToAccessType、ToReadRestriction、ToWriteRestriction
        /// <summary>
        /// Matches exactly and case-sensitively on "ro", "rw" and "wo"; "RO", " ro" or null fall to
        /// the default branch and throw ArgumentException, since switching on a null string selects
        /// default.
        /// </summary>
        public static AccessType ToAccessType(string accessType)
        {
            switch (accessType)
            {
                case "ro":
                    return AccessType.RO;
                case "rw":
                    return AccessType.RW;
                case "wo":
                    return AccessType.WO;
                default:
                    throw new ArgumentException("Unknown AccessType: " + accessType);
            }
        }

        /// <summary>
        /// Both N and No collapse onto AccessRestriction.None, while SaveOP and SafeOP remain
        /// separate results; unlisted values throw.
        /// </summary>
        public static AccessRestriction ToReadRestriction(AccessTypeReadRestrictions accessTypeReadRestrictions)
        {
            switch (accessTypeReadRestrictions)
            {
                case AccessTypeReadRestrictions.Unknown:
                    return AccessRestriction.Unknown;
                case AccessTypeReadRestrictions.N:
                    return AccessRestriction.None;
                case AccessTypeReadRestrictions.No:
                    return AccessRestriction.None;
                case AccessTypeReadRestrictions.SaveOP:
                    return AccessRestriction.SaveOP;
                case AccessTypeReadRestrictions.PreOP:
                    return AccessRestriction.PreOP;
                case AccessTypeReadRestrictions.SafeOP:
                    return AccessRestriction.SafeOP;
                case AccessTypeReadRestrictions.OP:
                    return AccessRestriction.OP;
                default:
                    throw new ArgumentException("Unknown AccessType: " + accessTypeReadRestrictions.ToString());
            }
        }

        /// <summary>
        /// Mirrors ToReadRestriction for the write-restriction enum, including the N/No merge; the
        /// two switches must be kept in step.
        /// </summary>
        public static AccessRestriction ToWriteRestriction(AccessTypeWriteRestrictions accessTypeWriteRestrictions)
        {
            switch (accessTypeWriteRestrictions)
            {
                case AccessTypeWriteRestrictions.Unknown:
                    return AccessRestriction.Unknown;
                case AccessTypeWriteRestrictions.N:
                    return AccessRestriction.None;
                case AccessTypeWriteRestrictions.No:
                    return AccessRestriction.None;
                case AccessTypeWriteRestrictions.SaveOP:
                    return AccessRestriction.SaveOP;
                case AccessTypeWriteRestrictions.PreOP:
                    return AccessRestriction.PreOP;
                case AccessTypeWriteRestrictions.SafeOP:
                    return AccessRestriction.SafeOP;
                case AccessTypeWriteRestrictions.OP:
                    return AccessRestriction.OP;
                default:
                    throw new ArgumentException("Unknown AccessType: " + accessTypeWriteRestrictions.ToString());
            }
        }
        #endregion

        #region ToPdoMapping
        /// <summary>
        /// Groups the sub-item PDO-mapping flag into three outcomes: R and RX give TxPdo, None and
        /// X give None, and RW, rw, rWX and rwX give TxOrRxPdo. The enum members differ only by
        /// letter case, so each spelling needs its own case label.
        /// </summary>
        public static PdoMappingType ToPdoMapping(SubItemTypeFlagsPdoMapping pdoMapping)
        {
            switch (pdoMapping)
            {
                case SubItemTypeFlagsPdoMapping.R:
                case SubItemTypeFlagsPdoMapping.RX:
                    return PdoMappingType.TxPdo;
                case SubItemTypeFlagsPdoMapping.None:
                case SubItemTypeFlagsPdoMapping.X:
                    return PdoMappingType.None;
                case SubItemTypeFlagsPdoMapping.RW:
                case SubItemTypeFlagsPdoMapping.rw:
                case SubItemTypeFlagsPdoMapping.rWX:
                case SubItemTypeFlagsPdoMapping.rwX:
                    return PdoMappingType.TxOrRxPdo;
                default:
                    throw new ArgumentException("Unknown AccessType: " + pdoMapping.ToString());
            }
        }

        /// <summary>
        /// Same three-way grouping as the sub-item overload, applied to the object-level flag enum;
        /// both switches must stay identical.
        /// </summary>
        public static PdoMappingType ToPdoMapping(ObjectTypeFlagsPdoMapping pdoMapping)
        {
            switch (pdoMapping)
            {
                case ObjectTypeFlagsPdoMapping.R:
                case ObjectTypeFlagsPdoMapping.RX:
                    return PdoMappingType.TxPdo;
                case ObjectTypeFlagsPdoMapping.None:
                case ObjectTypeFlagsPdoMapping.X:
                    return PdoMappingType.None;
                case ObjectTypeFlagsPdoMapping.RW:
                case ObjectTypeFlagsPdoMapping.rw:
                case ObjectTypeFlagsPdoMapping.rWX:
                case ObjectTypeFlagsPdoMapping.rwX:
                    return PdoMappingType.TxOrRxPdo;
                default:
                    throw new ArgumentException("Unknown AccessType: " + pdoMapping.ToString());
            }
        }
        #endregion

        #region Encoder
        /// <summary>
        /// Accepts, after trimming, "true" or "false" in any case, a decimal integer, or a 0x hex
        /// byte, and succeeds only for values equal to 1 or 0. E.g. "TRUE" and "0x01" give true,
        /// "0" gives false, and "2" or "0x02" fail.
        /// </summary>
        public static MyResult<bool> ToEsiBool(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<bool>.Failure("Input string is null or white space.");
            }

            int retValue = 0;
            // Trimming and lowering first lets " True " match the literal comparisons below; the
            // rest of the method, error messages included, sees this normalized text.
            value = value.Trim().ToLowerInvariant();
            if (value.StartsWith("0x"))
            {
                // The "0x" prefix is stripped and the remaining digits are read as one byte.
                if (!byte.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte hexValue))
                {
                    // Reached for digits that do not fit a byte, such as "0x1FF", for non-hex
                    // characters, or for a bare "0x".
                    return MyResult<bool>.Failure("Input value: \"" + value + "\", format incorrect!");
                }
                retValue = hexValue;
            }
            else
            {
                // Words other than true and false are rejected here; when int.TryParse fails it
                // leaves retValue at 0.
                if (!int.TryParse(value, out retValue) && value != "true" && value != "false")
                {
                    return MyResult<bool>.Failure("Input value: \"" + value + "\", format incorrect!");
                }
            }

            // The "true" test has to stay ahead of the retValue == 0 test, because retValue is
            // still 0 for the word "true".
            if (value == "true" || value == "1" || retValue == 1)
            {
                return MyResult<bool>.OK(true);
            }
            else if (value == "false" || value == "0" || retValue == 0)
            {
                return MyResult<bool>.OK(false);
            }
            return MyResult<bool>.Failure("Input value: \"" + value + "\", format incorrect!");
        }

        /// <summary>
        /// Validates an unsigned 8-bit value: the bounds are parsed by the same rules as the value,
        /// then the value is parsed and checked inclusively. E.g. ToEsiByte("0x10", "0", "20")
        /// gives 16, and ToEsiByte("21", "0", "20") fails as out of range.
        /// </summary>
        public static MyResult<byte> ToEsiByte(string value, string minValue = "", string maxValue = "")
        {
            byte min = byte.MinValue;
            byte max = byte.MaxValue;

            // Short-circuiting leaves min at byte.MinValue when no bound is given; a bound that is
            // present but unparseable fails the whole call before the value is read.
            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiByte(minValue, out min))
            {
                return MyResult<byte>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiByte(maxValue, out max))
            {
                return MyResult<byte>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            // A value that does not fit a byte, such as "300", fails here as a format error rather
            // than at the range check.
            if (!TryParseEsiByte(value, out byte bValue))
            {
                return MyResult<byte>.Failure("Input string was not in a correct format: " + value);
            }
            else if (bValue < min || bValue > max)
            {
                // The message quotes the caller's bound strings, so an omitted bound shows up
                // empty.
                return MyResult<byte>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<byte>.OK(bValue);
            }
        }

        /// <summary>
        /// WORD is handled as an unsigned 16-bit value with the same bound handling as ToEsiUint.
        /// </summary>
        public static MyResult<ushort> ToEsiWord(string value, string minValue = "", string maxValue = "")
        {
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// DWORD is handled as an unsigned 32-bit value through ToEsiUdint.
        /// </summary>
        public static MyResult<uint> ToEsiDword(string value, string minValue = "", string maxValue = "")
        {
            return ToEsiUdint(value, minValue, maxValue);
        }

        /// <summary>
        /// Defaults the bounds to 0 and 1 when they are absent, then validates as a byte. Explicit
        /// bounds replace the defaults entirely and are not limited to one bit, so ToEsiBit1("3",
        /// "", "3") succeeds.
        /// </summary>
        public static MyResult<byte> ToEsiBit1(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b01).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Same pattern as ToEsiBit1, with a default maximum of 0b11, which is 3.
        /// </summary>
        public static MyResult<byte> ToEsiBit2(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b11).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 7 (0b111), validated as a byte.
        /// </summary>
        public static MyResult<byte> ToEsiBit3(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b111).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 15 (0b1111), validated as a byte.
        /// </summary>
        public static MyResult<byte> ToEsiBit4(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b1111).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 31, validated as a byte.
        /// </summary>
        public static MyResult<byte> ToEsiBit5(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b11111).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 63, validated as a byte.
        /// </summary>
        public static MyResult<byte> ToEsiBit6(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b111111).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 127, validated as a byte.
        /// </summary>
        public static MyResult<byte> ToEsiBit7(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((byte)0b1111111).ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Uses the full byte range, so it accepts the same values as ToEsiByte, but its
        /// out-of-range message shows "0" and "255" instead of empty bounds.
        /// </summary>
        public static MyResult<byte> ToEsiBit8(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = byte.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = byte.MaxValue.ToString();
            }
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// From nine bits upward the value no longer fits a byte, so these variants validate
        /// through ToEsiUint; the default range here is 0 to 511 (0b111111111).
        /// </summary>
        public static MyResult<ushort> ToEsiBit9(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 1023, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit10(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b1111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 2047, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit11(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b11111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 4095, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit12(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b111111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 8191, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit13(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b1111111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 16383, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit14(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b11111111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Default range is 0 to 32767, validated as an unsigned 16-bit value.
        /// </summary>
        public static MyResult<ushort> ToEsiBit15(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ((ushort)0b111111111111111).ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Full 16-bit range of 0 to 65535, the same limits ToEsiUint uses on its own, but here the
        /// bounds appear in any error message.
        /// </summary>
        public static MyResult<ushort> ToEsiBit16(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ushort.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = ushort.MaxValue.ToString();
            }
            return ToEsiUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Signed 8-bit version of the ToEsiByte pattern. Hex text is read as a two's-complement
        /// bit pattern, so "0xFF" gives -1 and "0x80" gives -128, while "0x100" fails as too wide.
        /// </summary>
        public static MyResult<sbyte> ToEsiSint(string value, string minValue = "", string maxValue = "")
        {
            sbyte min = sbyte.MinValue;
            sbyte max = sbyte.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiSByte(minValue, out min))
            {
                return MyResult<sbyte>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiSByte(maxValue, out max))
            {
                return MyResult<sbyte>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            // Bounds follow the same hex rule, so a maximum of "0x7F" means 127 and a minimum of
            // "0x80" means -128.
            if (!TryParseEsiSByte(value, out sbyte sValue))
            {
                return MyResult<sbyte>.Failure("Input string was not in a correct format: " + value);
            }
            else if (sValue < min || sValue > max)
            {
                return MyResult<sbyte>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<sbyte>.OK(sValue);
            }
        }

        /// <summary>
        /// Signed 16-bit version; "0xFFFF" parses to -1, and "-40000" fails as a format error
        /// rather than at the range check, since it does not fit a short.
        /// </summary>
        public static MyResult<short> ToEsiInt(string value, string minValue = "", string maxValue = "")
        {
            short min = short.MinValue;
            short max = short.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiInt16(minValue, out min))
            {
                return MyResult<short>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiInt16(maxValue, out max))
            {
                return MyResult<short>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiInt16(value, out short sValue))
            {
                return MyResult<short>.Failure("Input string was not in a correct format: " + value);
            }
            else if (sValue < min || sValue > max)
            {
                return MyResult<short>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<short>.OK(sValue);
            }
        }

        /// <summary>
        /// Defaults the bounds to -2^23 and 2^23 - 1 and validates as a 32-bit int. Hex input is
        /// still read as 32 bits, so "0xFFFFFF" is 16777215 and fails the default range instead of
        /// reading as -1.
        /// </summary>
        public static MyResult<int> ToEsiInt24(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = (-8388608).ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = 8388607.ToString();
            }
            return ToEsiDint(value, minValue, maxValue);
        }

        /// <summary>
        /// Signed 32-bit core used by ToEsiInt24: a value that parses but lies outside the bounds
        /// fails with the range message, and one too large for int fails as a format error.
        /// </summary>
        public static MyResult<int> ToEsiDint(string value, string minValue = "", string maxValue = "")
        {
            int min = int.MinValue;
            int max = int.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiInt32(minValue, out min))
            {
                return MyResult<int>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiInt32(maxValue, out max))
            {
                return MyResult<int>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiInt32(value, out int sValue))
            {
                return MyResult<int>.Failure("Input string was not in a correct format: " + value);
            }
            else if (sValue < min || sValue > max)
            {
                return MyResult<int>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<int>.OK(sValue);
            }
        }

        /// <summary>
        /// Defaults to -2^39 through 2^39 - 1 and validates through the 64-bit ToEsiLint;
        /// "0xFFFFFFFFFF" reads as 1099511627775 and therefore fails the default range.
        /// </summary>
        public static MyResult<long> ToEsiInt40(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = (-549755813888).ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = "549755813887";
            }
            return ToEsiLint(value, minValue, maxValue);
        }

        /// <summary>
        /// Defaults to -2^47 through 2^47 - 1, validated through ToEsiLint.
        /// </summary>
        public static MyResult<long> ToEsiInt48(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = (-140737488355328).ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = "140737488355327";
            }
            return ToEsiLint(value, minValue, maxValue);
        }

        /// <summary>
        /// Defaults to -2^55 through 2^55 - 1, validated through ToEsiLint.
        /// </summary>
        public static MyResult<long> ToEsiInt56(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = (-36028797018963968).ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = "36028797018963967";
            }
            return ToEsiLint(value, minValue, maxValue);
        }

        /// <summary>
        /// Signed 64-bit core for the Int40, Int48 and Int56 variants. With no bounds the whole
        /// long range is allowed, and the 16-digit hex "0xFFFFFFFFFFFFFFFF" reads as -1.
        /// </summary>
        public static MyResult<long> ToEsiLint(string value, string minValue = "", string maxValue = "")
        {
            long min = long.MinValue;
            long max = long.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiInt64(minValue, out min))
            {
                return MyResult<long>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiInt64(maxValue, out max))
            {
                return MyResult<long>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiInt64(value, out long lValue))
            {
                return MyResult<long>.Failure("Input string was not in a correct format: " + value);
            }
            else if (lValue < min || lValue > max)
            {
                return MyResult<long>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<long>.OK(lValue);
            }
        }

        /// <summary>
        /// USINT shares ToEsiByte's unsigned 8-bit rules.
        /// </summary>
        public static MyResult<byte> ToEsiUsint(string value, string minValue = "", string maxValue = "")
        {
            return ToEsiByte(value, minValue, maxValue);
        }

        /// <summary>
        /// Unsigned 16-bit core used by ToEsiWord and by ToEsiBit9 through ToEsiBit16; negative
        /// decimal text such as "-1" fails to parse.
        /// </summary>
        public static MyResult<ushort> ToEsiUint(string value, string minValue = "", string maxValue = "")
        {
            ushort min = ushort.MinValue;
            ushort max = ushort.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiUInt16(minValue, out min))
            {
                return MyResult<ushort>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiUInt16(maxValue, out max))
            {
                return MyResult<ushort>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiUInt16(value, out ushort bValue))
            {
                return MyResult<ushort>.Failure("Input string was not in a correct format: " + value);
            }
            else if (bValue < min || bValue > max)
            {
                return MyResult<ushort>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<ushort>.OK(bValue);
            }
        }

        /// <summary>
        /// Defaults to 0 through 2^24 - 1 (16777215) and validates through the 32-bit ToEsiUdint,
        /// so "0x1000000" parses but fails the range check.
        /// </summary>
        public static MyResult<uint> ToEsiUint24(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = 0.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = 16777215.ToString();
            }
            return ToEsiUdint(value, minValue, maxValue);
        }

        /// <summary>
        /// Unsigned 32-bit core used by ToEsiDword and ToEsiUint24.
        /// </summary>
        public static MyResult<uint> ToEsiUdint(string value, string minValue = "", string maxValue = "")
        {
            uint min = uint.MinValue;
            uint max = uint.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiUInt32(minValue, out min))
            {
                return MyResult<uint>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiUInt32(maxValue, out max))
            {
                return MyResult<uint>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiUInt32(value, out uint uValue))
            {
                return MyResult<uint>.Failure("Input string was not in a correct format: " + value);
            }
            else if (uValue < min || uValue > max)
            {
                return MyResult<uint>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<uint>.OK(uValue);
            }
        }

        /// <summary>
        /// Defaults to 0 through 2^40 - 1 and validates through the 64-bit ToEsiUlint.
        /// </summary>
        public static MyResult<ulong> ToEsiUint40(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ulong.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = 1099511627775.ToString();
            }
            return ToEsiUlint(value, minValue, maxValue);
        }

        /// <summary>
        /// Defaults to 0 through 2^48 - 1, validated through ToEsiUlint.
        /// </summary>
        public static MyResult<ulong> ToEsiUint48(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ulong.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = 281474976710655.ToString();
            }
            return ToEsiUlint(value, minValue, maxValue);
        }

        /// <summary>
        /// Defaults to 0 through 2^56 - 1, validated through ToEsiUlint.
        /// </summary>
        public static MyResult<ulong> ToEsiUint56(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(minValue))
            {
                minValue = ulong.MinValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(maxValue))
            {
                maxValue = 72057594037927935.ToString();
            }
            return ToEsiUlint(value, minValue, maxValue);
        }

        /// <summary>
        /// Unsigned 64-bit core for the Uint40, Uint48 and Uint56 variants; with no bounds every
        /// ulong is accepted.
        /// </summary>
        public static MyResult<ulong> ToEsiUlint(string value, string minValue = "", string maxValue = "")
        {
            ulong min = ulong.MinValue;
            ulong max = ulong.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiUInt64(minValue, out min))
            {
                return MyResult<ulong>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiUInt64(maxValue, out max))
            {
                return MyResult<ulong>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiUInt64(value, out ulong uValue))
            {
                return MyResult<ulong>.Failure("Input string was not in a correct format: " + value);
            }
            else if (uValue < min || uValue > max)
            {
                return MyResult<ulong>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<ulong>.OK(uValue);
            }
        }

        /// <summary>
        /// Single-precision check. Decimal text is tried with the invariant culture first and then
        /// the current culture, and a 0x string is handed to ConvertIEEE754HexStringToFloat. The
        /// bounds go through the same parser as the value.
        /// </summary>
        public static MyResult<float> ToEsiReal(string value, string minValue = "", string maxValue = "")
        {
            float min = float.MinValue;
            float max = float.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiReal(minValue, out min))
            {
                return MyResult<float>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiReal(maxValue, out max))
            {
                return MyResult<float>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiReal(value, out float fValue))
            {
                return MyResult<float>.Failure("Input string was not in a correct format: " + value);
            }
            else if (fValue < min || fValue > max)
            {
                return MyResult<float>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<float>.OK(fValue);
            }
        }

        /// <summary>
        /// Double-precision counterpart of ToEsiReal, with the same culture order for decimal text;
        /// a 0x string goes through the same float conversion extension and is widened to double.
        /// </summary>
        public static MyResult<double> ToEsiLreal(string value, string minValue = "", string maxValue = "")
        {
            double min = float.MinValue;
            double max = float.MaxValue;

            if (!string.IsNullOrWhiteSpace(minValue) && !TryParseEsiLreal(minValue, out min))
            {
                return MyResult<double>.Failure("Input minimum string was not in a correct format: " + minValue);
            }

            if (!string.IsNullOrWhiteSpace(maxValue) && !TryParseEsiLreal(maxValue, out max))
            {
                return MyResult<double>.Failure("Input maximum string was not in a correct format: " + maxValue);
            }

            if (!TryParseEsiLreal(value, out double dValue))
            {
                return MyResult<double>.Failure("Input string was not in a correct format: " + value);
            }
            else if (dValue < min || dValue > max)
            {
                return MyResult<double>.Failure("Input value \"" + value + "\" is out of range (" + minValue + " - " + maxValue + ").");
            }
            else
            {
                return MyResult<double>.OK(dValue);
            }
        }

        /// <summary>
        /// Accepts non-blank text whose length in UTF-16 code units is at most size. E.g. "abcd"
        /// with size 3 fails with the EsiStringOutRange message formatted with the text, 4 and 3. A
        /// size of zero or less rejects every non-blank string.
        /// </summary>
        public static MyResult<string> ToEsiString(string value, int size)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<string>.Failure("Input string is null or white space.");
            }

            int nLenght = value.Length;
            if (nLenght > size)
            {
                return MyResult<string>.Failure(string.Format(Message.EsiStringOutRange, value, nLenght, size));
            }
            return MyResult<string>.OK(value);
        }

        /// <summary>
        /// Produces bytes in two different layouts. Hex text keeps its written order, so "0x0A0B"
        /// gives {0x0A, 0x0B}. Decimal text goes through BigInteger and comes out little-endian
        /// two's complement, so "256" gives {0x00, 0x01} and "255" gives {0xFF, 0x00}, with an
        /// extra sign byte.
        /// </summary>
        public static MyResult<byte[]> ToEsiByteArray(string value, string minValue = "", string maxValue = "")
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<byte[]>.Failure("Input string is null or white space.");
            }

            // The prefix test ignores case, so "0X0a" is accepted; Convert.ToByte with base 16
            // also accepts either letter case.
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                string hex = value.Substring(2);
                try
                {
                    // Takes the digits two at a time from each even index. An odd digit count
                    // makes the last Substring run past the end, and a non-hex pair makes
                    // Convert.ToByte throw; both land in the catch below. A bare "0x" yields an
                    // empty array.
                    return MyResult<byte[]>.OK(Enumerable.Range(0, hex.Length)
                                     .Where(x => x % 2 == 0)
                                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                                     .ToArray());
                }
                catch
                {
                    return MyResult<byte[]>.Failure("Input string was not in a correct format: " + value);
                }
            }
            else if (BigInteger.TryParse(value, out BigInteger val))
            {
                // Without a prefix the text must be a decimal integer; negative numbers are
                // allowed, e.g. "-1" gives {0xFF}.
                return MyResult<byte[]>.OK(val.ToByteArray());
            }
            else
            {
                return MyResult<byte[]>.Failure("Input string was not in a correct format: " + value);
            }
        }
        #endregion

        #region TryParse Util
        /// <summary>
        /// Backs ParseHexDecValue and ParseHexDecValueToDecimal; unlike the other helpers it also
        /// accepts a "#x" prefix, and both prefixes match case-insensitively.
        /// </summary>
        private static bool TryParseHexDecValue(string s, out ulong value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ||
                s.StartsWith("#x", StringComparison.OrdinalIgnoreCase)) //#x HEX解析
            {
                s = s.Substring(2);
                // After the prefix is stripped, HexNumber allows only hex digits plus surrounding
                // whitespace, so "0x-1" or a bare "0x" fails.
                return ulong.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                // Decimal text is parsed by the current culture's rules; the prefix check runs on
                // the untrimmed string, so " 0x10" lands here and fails.
                return ulong.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Same shape as the other integer helpers: blank text fails with value 0, a 0x prefix
        /// selects hex parsing, and anything else is read as decimal.
        /// </summary>
        private static bool TryParseEsiSByte(string s, out sbyte value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                // Signed hex parsing treats the digits as a bit pattern of the target width, which
                // is how "0xFF" becomes -1.
                return sbyte.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return sbyte.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Signed 16-bit variant; "0x8000" gives -32768.
        /// </summary>
        private static bool TryParseEsiInt16(string s, out short value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return short.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return short.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Signed 32-bit variant, used for DINT and Int24 values and their bounds.
        /// </summary>
        private static bool TryParseEsiInt32(string s, out int value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return int.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Signed 64-bit variant, used by ToEsiLint and the Int40, Int48 and Int56 methods.
        /// </summary>
        private static bool TryParseEsiInt64(string s, out long value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return long.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return long.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Unsigned 8-bit variant behind ToEsiByte, ToEsiUsint and ToEsiBit1 through ToEsiBit8;
        /// "0x100" and "256" both fail as too large.
        /// </summary>
        private static bool TryParseEsiByte(string s, out byte value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return byte.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return byte.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Unsigned 16-bit variant behind ToEsiUint and its wrappers; accepts up to four hex
        /// digits.
        /// </summary>
        private static bool TryParseEsiUInt16(string s, out ushort value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return ushort.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return ushort.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Unsigned 32-bit variant behind ToEsiUdint and its wrappers; accepts up to eight hex
        /// digits.
        /// </summary>
        private static bool TryParseEsiUInt32(string s, out uint value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return uint.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Unsigned 64-bit variant behind ToEsiUlint and its wrappers; accepts up to sixteen hex
        /// digits.
        /// </summary>
        private static bool TryParseEsiUInt64(string s, out ulong value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
                return ulong.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            else
            {
                return ulong.TryParse(s, out value);
            }
        }

        /// <summary>
        /// A 0x string is converted by the ConvertIEEE754HexStringToFloat extension and reported as
        /// parsed without any further check, so what happens on malformed hex depends on that
        /// extension.
        /// </summary>
        private static bool TryParseEsiReal(string s, out float value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = s.ConvertIEEE754HexStringToFloat();
                return true;
            }
            else
            {
                // The invariant culture is tried first so that "1.5" works under any culture; the
                // second attempt uses the current culture, which lets "1,5" through where that
                // culture uses a comma decimal separator.
                return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || float.TryParse(s, out value);
            }
        }

        /// <summary>
        /// Double counterpart of TryParseEsiReal; its hex branch reuses the float conversion, so
        /// the result is a float widened to double.
        /// </summary>
        private static bool TryParseEsiLreal(string s, out double value)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                value = 0;
                return false;
            }

            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = s.ConvertIEEE754HexStringToFloat();
                return true;
            }
            else
            {
                // Same invariant-then-current-culture order as the float helper.
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || double.TryParse(s, out value);
            }
        }
        #endregion
    }

}
