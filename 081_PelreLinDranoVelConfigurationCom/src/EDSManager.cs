/*
 * Resolves description-file paths, device images and icons for CANopen and EtherNet/IP devices
 * under the folders given by EdsManager, and reads sections, keys and values from those files
 * through the EdsParser instance. Path lookups try a primary location and then a second lookup,
 * and fall back to an empty string or to a default image or icon when no file exists. The rest of
 * the code turns value bounds read from description files into decimal strings. DataTypeMaxMin
 * does this directly, while TryParseMin and TryParseMax go through the shared generic TryParse and
 * put the type's full range in place of missing bounds. All members are static, and the only
 * stored value is the general-device name field.
 */
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public static class EDSManager
    {
        /// <summary>
        ///     eds parser
        /// </summary>
        static EdsParser EDSParser
        {
            // Calls GetInstance on every access and caches nothing here, so each reader below uses
            // whatever instance that method returns at that moment.
            get { return EdsParser.GetInstance(); }
        }

        /// <summary>
        ///     general device eds name
        /// </summary>
        public static string EIP_GENERAL_DEVICE_EDSNAME = "031F0000000100010001";

        /// <summary>
        ///     get eds file path.
        /// </summary>
        /// <param name="edsName"> edsName.such as: "DAP_C_31010001000B0102", without the suffix ".eds" </param>
        /// <param name="fieldbusType"> fieldbusType in project file. </param>
        /// <returns> return full eds file path, or empty string if the file does not exist. </returns>
        public static string GetEdsPathByName(string edsName, FieldbusType fieldbusType)
        {
            string edsPath = null;
            switch (fieldbusType)
            {
                case FieldbusType.CANopen:
                    // Each branch first tries the default lookup for the name with ".eds"
                    // appended. Only when no file exists there does it call the same lookup again
                    // with the arguments false, true.
                    edsPath = EdsManager.GetCANEdsPath(edsName + ".eds");
                    if (!File.Exists(edsPath))
                    {
                        edsPath = EdsManager.GetCANEdsPath(edsName + ".eds", false, true);
                    }

                    break;
                case FieldbusType.EtherNetIP:
                    edsPath = EdsManager.GetEIPEdsPath(edsName + ".eds");
                    if (!File.Exists(edsPath))
                    {
                        edsPath = EdsManager.GetEIPEdsPath(edsName + ".eds", false, true);
                    }

                    break;
                // Only CANopen and EtherNetIP are resolved; any other type, such as Modbus, throws
                // here instead of returning an empty path.
                default:
                    throw new NotImplementedException();
            }

            // The second lookup is not checked inside the branch, so existence is tested once more
            // here. Callers get either a path that existed at this moment or an empty string,
            // never null.
            return edsPath = File.Exists(edsPath) ? edsPath : string.Empty;
        }

        /// <summary>
        ///     GetGeneralDeviceEdsName
        /// </summary>
        /// <returns></returns>
        public static string GetGeneralDeviceEdsName()
        {
            return EIP_GENERAL_DEVICE_EDSNAME;
        }

        /// <summary>
        /// Get all eds name start with edsName parameter, and device qucik flag is all files.
        /// </summary>
        /// <param name="edsName">
        /// the common device eds name, not with fierbus profix.
        /// eds name should be with extesion.
        /// </param>
        /// <param name="fieldbusType">fieldbus type</param>
        /// <returns></returns>
        public static List<string> GetEdsListBySubName(string edsName, FieldbusType fieldbusType)
        {
            try
            {
                // The enum name is used as the subfolder name, so for EtherNet/IP the folder is
                // the device-data EDS folder combined with "EtherNetIP".
                string fieldbusTypeName = fieldbusType.ToString();
                string filePath = Path.Combine(EdsManager.GetDeviceDataEDSFolder(), fieldbusTypeName);
                // Only the first 12 characters act as the match key; for "DAP_C_31010001000B0102"
                // the key is "DAP_C_310100". A name shorter than 12 makes Substring throw, and the
                // catch below turns that into a null result.
                string subEdsName = edsName.Substring(0, 12);
                List<string> propertyTitleList = null;
                // Contains is tested case-sensitively against each full path returned by GetFiles,
                // and the results are not sorted, so the list order is whatever GetFiles yields.
                IEnumerable<string> files = Directory.GetFiles(filePath).Where(f => f.Contains(subEdsName));
                // When nothing matches, the list stays null rather than becoming empty, so callers
                // see null both for "no match" and for any exception.
                if (files != null && files.Count() > 0)
                {
                    propertyTitleList = new List<string>();
                    foreach (var item in files)
                    {
                        // Keeps the text after the last backslash and before the first dot; for
                        // example "...\\EtherNetIP\\DAP_C_310100AB.eds" gives "DAP_C_310100AB". A
                        // file name with several dots loses everything after its first dot.
                        string file = item.Split(new char[] { '\\' }).LastOrDefault().Split(new char[] { '.' }).FirstOrDefault();
                        propertyTitleList.Add(file);
                    }
                }

                return propertyTitleList;
            }
            catch (Exception)
            {
                // Any failure, from a missing folder to a name shorter than 12, is reported as
                // null, the same as finding no files.
                return null;
            }
        }

        /// <summary>
        ///     get eds dev image path, 
        /// </summary>
        /// <param name="edsName"> edsName.such as: "DAP_C_31010001000B0102" </param>
        /// <param name="fieldbusType"> fieldbusType in project file. </param>
        /// <returns> return full image path, or the default image path if the image does not exist.
        /// </returns>
        public static string GetEdsDevImageByName(string edsName, FieldbusType fieldbusType)
        {
            // Fieldbus types other than the two handled below keep this initial value, so for them
            // the File.Exists check on return decides the result, giving the default image unless
            // this path names an existing file.
            string imgPath = Path.Combine(" ", " ");
            switch (fieldbusType)
            {
                case FieldbusType.EtherNetIP:
                    // EtherNet/IP images are looked up only by the exact name plus ".png", without
                    // the prefix fallback that CANopen uses.
                    imgPath = EdsManager.GetEIPImagePath(edsName + ".png");
                    break;

                case FieldbusType.CANopen:
                    imgPath = GetCANopenEdsDevImageByName(edsName);
                    break;
            }

            // The CANopen helper returns its last tried path even when none of its candidates
            // exists. For both fieldbus types, it is this check that turns a miss into the default
            // image.
            return File.Exists(imgPath) ? imgPath : EdsManager.GetDefaultImagePath();
        }


        /// <summary>
        /// GetCANopenEdsDevImageByName
        /// </summary>
        /// <param name="edsName"></param>
        /// <returns></returns>
        public static string GetCANopenEdsDevImageByName(string edsName)
        {
            // Tries the whole name first, then its first 22 and then 23 characters; a length beyond
            // the name is cut to the whole name.
            List<int> lengList = new List<int> { edsName.Length, 22, 23 };
            string imgPath = Path.Combine(" ", " ");
            bool found = false;
            // The loop stops at the first candidate file that exists. If none exists, imgPath
            // holds the last candidate, which is the 23-character prefix or the whole name if it
            // is shorter, rather than an empty string. A 30-character name tries 30, 22, then 23
            // characters, while a 20-character name tries the same 20 characters three times.
            for (int i = 0; i < lengList.Count && !found; i++)
            {
                imgPath = EdsManager.GetCANImagePath(edsName.Substring(0, Math.Min(lengList[i], edsName.Length)) + ".png");
                found = File.Exists(imgPath);
            }

            return imgPath;
        }


        /// <summary>
        ///     get eds little icon path, 
        /// </summary>
        /// <param name="edsName"> edsName.such as: "DAP_C_31010001000B0102" </param>
        /// <returns> return full icon path, or the general device icon path if the icon does not exist.
        /// </returns>
        public static string GetEdsLittleIconByName(string edsName)
        {
            // The icon lookup uses only the name with ".ico" appended and takes no fieldbus type,
            // so all fieldbus types share one icon folder.
            var iconPath = EdsManager.GetIconPath(edsName + ".ico");
            if (!File.Exists(iconPath))
            {
                // The general-device icon is returned without checking that it exists. Unlike the
                // image lookup, this method can therefore return a path to a file that is absent.
                iconPath = EdsManager.GetIconPath(EIP_GENERAL_DEVICE_EDSNAME + ".ico");
            }

            return iconPath;
        }

        /// <summary>
        ///     get all keys in special section from one eds file.
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public static List<string> GetAllKeys(string edsFilePath, string section)
        {
            var retValue = new List<string>();
            // The list is created here and passed by ref, so callers get a list object even if the
            // parser adds nothing; what it holds for a missing file or section depends on
            // ReadSection.
            EDSParser.ReadSection(edsFilePath, section, ref retValue);
            return retValue;
        }

        /// <summary>
        ///     get string value in special section/key from eds file.
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string edsFilePath, string section, string key)
        {
            string retValue = string.Empty;
            // The empty string passed in is the default that ReadString is given; the returned
            // text is whatever it writes to the out argument.
            EDSParser.ReadString(edsFilePath, section, key, string.Empty, out retValue);
            return retValue;
        }

        /// <summary>
        ///     get string list value in special section/key from eds file.
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static List<string> GetStringList(string edsFilePath, string section, string key)
        {
            var retValue = new List<string>();
            // As in GetAllKeys, the list exists before the call and is passed by ref, so the
            // result comes from what ReadStringList puts in or assigns to it.
            EDSParser.ReadStringList(edsFilePath, section, key, ref retValue);
            return retValue;
        }

        /// <summary>
        ///     get string list value in multi section/key from eds file.
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool GetMultiKey(string edsFilePath, FieldbusType fieldbusType
            , ref List<string> section, ref List<string> key, ref List<string> value)
        {
            // The switch only chooses the parser routine. The three lists are passed by ref, so
            // the parser may fill or replace them and the caller sees those changes. Types other
            // than CANopen and EtherNetIP return false and leave the lists untouched.
            switch (fieldbusType)
            {
                case FieldbusType.CANopen:
                    return EDSParser.ReadMultiKeyInCANopen(
                         edsFilePath, ref section, ref key, ref value);

                case FieldbusType.EtherNetIP:
                    return EDSParser.ReadMultiKeyInEip(
                     edsFilePath, ref section, ref key, ref value);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads several keys from one section by building a section list that is index-aligned
        /// with key and holds the same section once per key. It then uses the same parser routines
        /// as the overload above. For keys ["A", "B"] and section "S", the parser receives sections
        /// ["S", "S"]. The built list is local, so the caller never sees changes made to it, but
        /// does see changes to key and value.
        /// </summary>
        public static bool GetMultiKey(string edsFilePath, FieldbusType fieldbusType
            , string section, ref List<string> key, ref List<string> value)
        {
            List<string> tmpSectionList = new List<string>();
            for (int i = 0; i < key.Count; i++)
            {
                tmpSectionList.Add(section);
            }

            // Other fieldbus types return false without calling the parser, although the section
            // list has already been built.
            switch (fieldbusType)
            {
                case FieldbusType.CANopen:
                    return EDSParser.ReadMultiKeyInCANopen(
                         edsFilePath, ref tmpSectionList, ref key, ref value);

                case FieldbusType.EtherNetIP:
                    return EDSParser.ReadMultiKeyInEip(
                     edsFilePath, ref tmpSectionList, ref key, ref value);

                default:
                    return false;
            }
        }
        /// <summary>
        /// Builds a "major.minor" text with the minor part zero-padded to at least two digits: "1"
        /// and "2" give "1.02", and "1" and "12" give "1.12". A longer minor such as "123" is kept
        /// as is, and major is neither padded nor checked. If either part is null, the result is an
        /// empty string.
        /// </summary>
        public static string CombineEIPVersion(string majVer, string minVer)
        {
            string nodePrefix = string.Empty;
            if (majVer != null && minVer != null)
            {
                if (minVer.Length < 2)
                {
                    minVer = minVer.PadLeft(2, '0');
                }

                nodePrefix = string.Format("{0}.{1}", majVer, minVer);
            }

            return nodePrefix;
        }

        /// <summary>
        /// Returns the pair as (max, min), in that order, as strings. When either bound is missing,
        /// both are replaced with the full range of the named type, and a bound that was supplied
        /// is discarded. When both are present, each is parsed and rewritten in decimal. The 8-bit
        /// names differ between the branches: the first knows "Int8", "UInt8" and "Boolean", while
        /// the second knows "SByte" and "Byte". A name not listed in a branch leaves min and max as
        /// passed in.
        /// </summary>
        public static Tuple<string, string> DataTypeMaxMin(string valueType, string min, string max)
        {
            if (string.IsNullOrEmpty(min) || string.IsNullOrEmpty(max))
            {
                // For example, "UInt16" with an empty min and a max of "100" gives ("65535", "0"),
                // so the given max is dropped.
                switch (valueType)
                {
                    case "Int8":
                        max = sbyte.MaxValue.ToString();
                        min = sbyte.MinValue.ToString();
                        break;

                    case "Int16":
                        max = short.MaxValue.ToString();
                        min = short.MinValue.ToString();
                        break;

                    case "Int32":
                        max = int.MaxValue.ToString();
                        min = int.MinValue.ToString();
                        break;

                    case "Int64":
                        max = long.MaxValue.ToString();
                        min = long.MinValue.ToString();
                        break;

                    case "UInt8":
                        max = byte.MaxValue.ToString();
                        min = byte.MinValue.ToString();
                        break;

                    case "UInt16":
                        max = ushort.MaxValue.ToString();
                        min = ushort.MinValue.ToString();
                        break;

                    case "UInt32":
                        max = uint.MaxValue.ToString();
                        min = uint.MinValue.ToString();
                        break;

                    case "UInt64":
                        max = ulong.MaxValue.ToString();
                        min = ulong.MinValue.ToString();
                        break;

                    case "Boolean":
                        max = "1";
                        min = "0";
                        break;
                }
            }
            else
            {
                switch (valueType)
                {
                    case "SByte":
                        // A bound starting with lower-case "0x" is parsed as hex once the prefix
                        // is removed; "0X" is not recognised here and goes to the decimal parse,
                        // which throws. Hex text for a signed type is read as two's complement, so
                        // for "SByte" "0x80" becomes "-128" and "0xFF" becomes "-1".
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = sbyte.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            // Parse throws FormatException or OverflowException on text that is
                            // not a valid value of the type, such as "200" for SByte. Nothing here
                            // catches it, so it reaches the caller.
                            min = sbyte.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = sbyte.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = sbyte.Parse(max).ToString();
                        }
                        break;

                    // The same pattern repeats for each type: for Int16, "0x8000" and "0x7FFF"
                    // give "-32768" and "32767", while a decimal "40000" overflows and throws.
                    case "Int16":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = short.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = short.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = short.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = short.Parse(max).ToString();
                        }
                        break;

                    case "Int32":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = int.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = int.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = int.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = int.Parse(max).ToString();
                        }
                        break;

                    case "Int64":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = long.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = long.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = long.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = long.Parse(max).ToString();
                        }
                        break;

                    case "Byte":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = byte.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = byte.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = byte.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = byte.Parse(max).ToString();
                        }
                        break;

                    case "UInt16":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = ushort.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = ushort.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = ushort.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = ushort.Parse(max).ToString();
                        }
                        break;

                    // Unsigned types read hex as a plain magnitude, so "0xFFFFFFFF" for UInt32
                    // gives "4294967295".
                    case "UInt32":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = uint.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = uint.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = uint.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = uint.Parse(max).ToString();
                        }
                        break;

                    case "UInt64":
                        if (min.StartsWith("0x"))
                        {
                            min = min.Remove(0, 2);
                            min = ulong.Parse(min, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            min = ulong.Parse(min).ToString();
                        }
                        if (max.StartsWith("0x"))
                        {
                            max = max.Remove(0, 2);
                            max = ulong.Parse(max, System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            max = ulong.Parse(max).ToString();
                        }
                        break;

                    // Unlisted names return both bounds exactly as passed, with any hex prefix
                    // still attached.
                    default:
                        break;
                }
            }

            return new Tuple<string, string>(max, min);
        }

        /// <summary>
        /// Converts a minimum bound to decimal for the named type through TryParse, which accepts
        /// decimal text or hex with a "0x" prefix in either case. On success it returns the parsed
        /// value and true. On failure minValue becomes the type's minimum, and the result is true
        /// only when min was null or empty. A missing bound is thus accepted with the default,
        /// while unparsable or out-of-range text reports false. For example, "UInt8" with "0x1FF"
        /// gives "0" and false, and "Int8" with null gives "-128" and true.
        /// </summary>
        public static bool TryParseMin(string valueType, string min, out string minValue)
        {
            switch (valueType)
            {
                case "SByte":
                case "Int8":
                    sbyte minSByte;
                    if (TryParse(min, out minSByte))
                    {
                        minValue = minSByte.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = sbyte.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "Int16":
                    short minInt16;
                    if (TryParse(min, out minInt16))
                    {
                        minValue = minInt16.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = short.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "Int32":
                    int minInt32;
                    if (TryParse(min, out minInt32))
                    {
                        minValue = minInt32.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = int.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "Int64":
                    long minInt64;
                    if (TryParse(min, out minInt64))
                    {
                        minValue = minInt64.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = long.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "UInt8":
                case "Byte":
                    byte minByte;
                    if (TryParse(min, out minByte))
                    {
                        minValue = minByte.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = byte.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "UInt16":
                    ushort minUInt16;
                    if (TryParse(min, out minUInt16))
                    {
                        minValue = minUInt16.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = ushort.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "UInt32":
                    uint minUInt32;
                    if (TryParse(min, out minUInt32))
                    {
                        minValue = minUInt32.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = uint.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                case "UInt64":
                    ulong minUInt64;
                    if (TryParse(min, out minUInt64))
                    {
                        minValue = minUInt64.ToString();
                        return true;
                    }
                    else
                    {
                        minValue = ulong.MinValue.ToString();
                        return string.IsNullOrEmpty(min) ? true : false;
                    }
                // Boolean ignores the input and always accepts with a minimum of "0".
                case "Boolean":
                    minValue = "0";
                    return true;
                default:
                    // Unknown names, including "Single" and "Double", are rejected with an empty
                    // value, even though TryParse itself accepts floating types.
                    minValue = string.Empty;
                    return false;
            }
        }

        /// <summary>
        /// Mirrors TryParseMin for the upper bound. A parsed value is returned in decimal with
        /// true; otherwise the type's maximum is used, and true is returned only for null or empty
        /// input. For example, "UInt16" with "0xFFFF" gives "65535" and true, and with "70000"
        /// gives "65535" and false.
        /// </summary>
        public static bool TryParseMax(string valueType, string max, out string maxValue)
        {
            switch (valueType)
            {
                case "SByte":
                case "Int8":
                    sbyte maxSByte;
                    if (TryParse(max, out maxSByte))
                    {
                        maxValue = maxSByte.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = sbyte.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "Int16":
                    short maxInt16;
                    if (TryParse(max, out maxInt16))
                    {
                        maxValue = maxInt16.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = short.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "Int32":
                    int maxInt32;
                    if (TryParse(max, out maxInt32))
                    {
                        maxValue = maxInt32.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = int.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "Int64":
                    long maxInt64;
                    if (TryParse(max, out maxInt64))
                    {
                        maxValue = maxInt64.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = long.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "UInt8":
                case "Byte":
                    byte maxByte;
                    if (TryParse(max, out maxByte))
                    {
                        maxValue = maxByte.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = byte.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "UInt16":
                    ushort maxUInt16;
                    if (TryParse(max, out maxUInt16))
                    {
                        maxValue = maxUInt16.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = ushort.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "UInt32":
                    uint maxUInt32;
                    if (TryParse(max, out maxUInt32))
                    {
                        maxValue = maxUInt32.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = uint.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "UInt64":
                    ulong maxUInt64;
                    if (TryParse(max, out maxUInt64))
                    {
                        maxValue = maxUInt64.ToString();
                        return true;
                    }
                    else
                    {
                        maxValue = ulong.MaxValue.ToString();
                        return string.IsNullOrEmpty(max) ? true : false;
                    }
                case "Boolean":
                    // Boolean ignores the input and always reports "1" as the maximum.
                    maxValue = "1";
                    return true;
                default:
                    maxValue = string.Empty;
                    return false;
            }
        }

        /// <summary>
        /// Parses s as the integer or floating type T, chosen at run time from T's type code, and
        /// returns false with default(T) when s is null or does not parse. A "0x" or "0X" prefix
        /// switches to hex parsing. Otherwise Integer style applies, which allows surrounding white
        /// space and a leading sign but no decimal point or thousands separators. The null provider
        /// means the current culture's number format is used.
        /// </summary>
        private static bool TryParse<T>(string s, out T value)
        {
            value = default(T);
            if (s == null)
            {
                return false;
            }
            bool result;
            System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Remove(0, 2);
                style = System.Globalization.NumberStyles.HexNumber;
            }
            Type type = typeof(T);
            // The type code comes from the boxed default value, which for the numeric value types
            // handled below is the same as T's own code.
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                case TypeCode.SByte:
                    sbyte p1;
                    // Hex parsing of signed types yields two's complement values, so "0x80" as
                    // sbyte gives -128 and "0x7F" gives 127.
                    result = sbyte.TryParse(s, style, null, out p1);
                    if (result)
                    {
                        // ChangeType to the same type returns the parsed value boxed as object,
                        // which lets it be cast to the generic T; the switch has already made the
                        // types match.
                        value = (T)Convert.ChangeType(p1, type);
                    }
                    break;
                case TypeCode.Byte:
                    byte p2;
                    result = byte.TryParse(s, style, null, out p2);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p2, type);
                    }
                    break;
                case TypeCode.Int16:
                    short p3;
                    result = short.TryParse(s, style, null, out p3);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p3, type);
                    }
                    break;
                case TypeCode.UInt16:
                    ushort p4;
                    result = ushort.TryParse(s, style, null, out p4);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p4, type);
                    }
                    break;
                case TypeCode.Int32:
                    int p5;
                    result = int.TryParse(s, style, null, out p5);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p5, type);
                    }
                    break;
                case TypeCode.UInt32:
                    uint p6;
                    result = uint.TryParse(s, style, null, out p6);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p6, type);
                    }
                    break;
                case TypeCode.Int64:
                    long p7;
                    result = long.TryParse(s, style, null, out p7);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p7, type);
                    }
                    break;
                case TypeCode.UInt64:
                    ulong p8;
                    result = ulong.TryParse(s, style, null, out p8);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p8, type);
                    }
                    break;
                case TypeCode.Single:
                    float p9;
                    result = float.TryParse(s, style, null, out p9);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p9, type);
                    }
                    break;
                case TypeCode.Double:
                    double p10;
                    result = double.TryParse(s, style, null, out p10);
                    if (result)
                    {
                        value = (T)Convert.ChangeType(p10, type);
                    }
                    break;
                default:
                    // Any T outside the ten listed types, such as decimal, throws instead of
                    // returning false.
                    throw new NotImplementedException("Not defined data type:" + type);
            }
            return result;
        }
    }
}
