/*
 * Decides which CANopen object dictionary entries the Send SDO screen may offer, and supplies
 * helpers that read entry data from EDS files and turn data type codes into names and value
 * ranges. CheckSDORule passes elements 1 to 3 of an entry's property list to IsSDOItemValid as
 * object type, data type and access type. That is the same order in which Addselection queues its
 * keys after SubNumber. Addselection and GetValidIndexCount append to parallel section and key
 * lists, where position i of one pairs with position i of the other, for EDSManager to look up.
 * DataTypeMaxMin switches on exactly the names GetDataType returns.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen
{
    /// <summary>
    /// Send SDO检定规则类
    /// </summary>
    public static class SendSDORuleCheck
    {
        /// <summary>
        /// 传入条目判定是否可写
        /// </summary>
        /// <param name="objectTypeStr">条目类型字段，对应OT</param>
        /// <param name="dataTypeStr">数据类型字段，对应DT</param>
        /// <param name="accessType">访问权限字段</param>
        /// <param name="subIndex">条目</param>
        /// <returns></returns>
        public static bool IsSDOItemValid(int mode, string objectTypeStr, string dataTypeStr, string accessType, string subIndex = null)
        {
            // Subindex "0" is rejected before any parsing, and a null subIndex skips this test.
            if (subIndex != null && subIndex == "0")
            {
                return false;
            }
            // Both codes fall back to 0 when their text cannot be parsed, and 0 then fails the
            // object type test below, so an unreadable entry is never valid.
            int objType, dataType = 0;
            int intValue = 0;
            // Text of at least three characters that starts with lowercase "0x" is read as hex, so
            // "0x0007" gives 7. Anything else, including a bare "0x", is read as decimal, so "7"
            // also gives 7. Both strings must be non-null because Count() is called on them.
            if (objectTypeStr.Count() >= 3 && objectTypeStr.Substring(0, 2) == "0x")
            {
                if (int.TryParse(objectTypeStr.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intValue))
                {
                    objType = intValue;
                }
                else
                {
                    objType = 0;
                }
            }
            else
            {
                // Decimal parsing uses the current culture, unlike the hex branch, which uses the
                // invariant culture.
                if (int.TryParse(objectTypeStr, out intValue))
                {
                    objType = intValue;
                }
                else
                {
                    objType = 0;
                }
            }
            if (dataTypeStr.Count() >= 3 && dataTypeStr.Substring(0, 2) == "0x")
            {
                if (int.TryParse(dataTypeStr.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intValue))
                {
                    dataType = intValue;
                }
                else
                {
                    dataType = 0;
                }
            }
            else
            {
                if (int.TryParse(dataTypeStr, out intValue))
                {
                    dataType = intValue;
                }
                else
                {
                    dataType = 0;
                }
            }

            //用户第一次进入send sdo界面时判定index是否可写,即subIndex为null的情况
            if ((objType != 0x7))
            {
                // Only object type 7 passes. Every other value, including the fallback 0, is
                // rejected.
                return false;
            }
            // By GetDataType's table, the accepted codes are 0x02 to 0x07 (Int8, Int16, Int32,
            // UInt8, UInt16, UInt32), 0x08 Real32, 0x11 Real64, 0x15 Int64 and 0x1B UInt64.
            // Boolean (0x01), the string types and all other codes are rejected.
            if ((dataType != 0x02) && (dataType != 0x03) && (dataType != 0x04) && (dataType != 0x05) && (dataType != 0x06) && (dataType != 0x07) && (dataType != 0x08) && (dataType != 0x11) && (dataType != 0x15) && (dataType != 0x1B))
            {
                return false;
            }
            // Read-only entries are rejected only when mode is 1; in any other mode, an "ro" entry
            // that passed the type tests is valid. The comparison is exact, so "RO" is not caught
            // here.
            if (mode == 1 && accessType == "ro")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queues nine lookups for one EDS section, one per attribute key, in the fixed order
        /// SubNumber, ObjectType, DataType, AccessType, ParameterName, PDOMapping, LowLimit,
        /// HighLimit, DefaultValue. The section list grows by nine equal names and the key list by
        /// those nine keys, appended after anything the lists already hold.
        /// </summary>
        public static void Addselection(string sectionString, ref List<string> section, ref List<string> key)
        {
            // When the text contains "0x", its first two characters are removed, so "0x1017"
            // becomes section "1017"; other text is used unchanged.
            if (sectionString.Contains("0x"))
            {
                section.Add(sectionString.Remove(0, 2));
                key.Add("SubNumber");
                section.Add(sectionString.Remove(0, 2));
                key.Add("ObjectType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("DataType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("AccessType");
                section.Add(sectionString.Remove(0, 2));
                key.Add("ParameterName");
                section.Add(sectionString.Remove(0, 2));
                key.Add("PDOMapping");
                section.Add(sectionString.Remove(0, 2));
                key.Add("LowLimit");
                section.Add(sectionString.Remove(0, 2));
                key.Add("HighLimit");
                section.Add(sectionString.Remove(0, 2));
                key.Add("DefaultValue");
            }
            else
            {
                section.Add(sectionString);
                key.Add("SubNumber");
                section.Add(sectionString);
                key.Add("ObjectType");
                section.Add(sectionString);
                key.Add("DataType");
                section.Add(sectionString);
                key.Add("AccessType");
                section.Add(sectionString);
                key.Add("ParameterName");
                section.Add(sectionString);
                key.Add("PDOMapping");
                section.Add(sectionString);
                key.Add("LowLimit");
                section.Add(sectionString);
                key.Add("HighLimit");
                section.Add(sectionString);
                key.Add("DefaultValue");
            }
        }

        /// <summary>
        /// Parses the code with TransFormToInt and subtracts 1, so case n matches code n+1:
        /// "0x0007" gives 7, then case 6, then "UInt32". Codes 14 and 23, zero, negatives and
        /// anything above 27 return "reserved".
        /// </summary>
        public static string GetDataType(string a)
        {
            var dataTypeValue = TransFormToInt(a);
            switch (dataTypeValue - 1)
            {
                case 0:
                    return "Boolean";
                case 1:
                    return "Int8";
                case 2:
                    return "Int16";
                case 3:
                    return "Int32";
                case 4:
                    return "UInt8";
                case 5:
                    return "UInt16";
                case 6:
                    return "UInt32";
                case 7:
                    return "Real32";
                case 8:
                    return "Visible String";
                case 9:
                    return "Octet String";
                case 10:
                    return "Unicode string";
                case 11:
                    return "Time of Day";
                case 12:
                    return "Time Difference";
                case 14:
                    return "Domain";
                case 15:
                    return "Int24";
                case 16:
                    return "Real64";
                case 17:
                    return "Int40";
                case 18:
                    return "Int48";
                case 19:
                    return "Int56";
                case 20:
                    return "Int64";
                case 21:
                    return "Uint24";
                case 23:
                    return "Uint40";
                case 24:
                    return "Uint48";
                case 25:
                    return "Uint56";
                case 26:
                    return "UInt64";
                default:
                    return "reserved";
            }
        }

        /// <summary>
        /// Text with a lowercase "0x" prefix is parsed as hex with long.Parse, so malformed hex
        /// such as "0xZZ" or a bare "0x" throws FormatException. Other text goes through TryParse
        /// and yields 0 when it is not a decimal number; for example, "0X10" returns 0.
        /// </summary>
        public static long TransFormToInt(string defaultValue)
        {
            if (defaultValue.StartsWith("0x"))
            {
                defaultValue = defaultValue.Remove(0, 2);
                return long.Parse(defaultValue, System.Globalization.NumberStyles.HexNumber);
            }
            if (long.TryParse(defaultValue, out long value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Returns the (max, min) range for a type name from GetDataType as decimal strings, so
        /// "UInt16" gives ("65535", "0") and "Boolean" gives ("1", "0"). Real types, strings, time
        /// types, Domain, the 24-, 40-, 48- and 56-bit types, "reserved" and unknown names get two
        /// empty strings.
        /// </summary>
        public static Tuple<string, string> DataTypeMaxMin(string value)
        {
            string max = "";
            string min = "";
            switch (value)
            {
                case "Boolean":
                    max = "1";
                    min = "0";
                    break;
                case "Int8":
                    max = SByte.MaxValue.ToString();
                    min = SByte.MinValue.ToString();
                    break;
                case "Int16":
                    max = Int16.MaxValue.ToString();
                    min = Int16.MinValue.ToString();
                    break;
                case "Int32":
                    max = int.MaxValue.ToString();
                    min = int.MinValue.ToString();
                    break;
                case "UInt8":
                    max = Byte.MaxValue.ToString();
                    min = Byte.MinValue.ToString();
                    break;
                case "UInt16":
                    max = UInt16.MaxValue.ToString();
                    min = UInt16.MinValue.ToString();
                    break;
                case "UInt32":
                    max = UInt32.MaxValue.ToString();
                    min = UInt32.MinValue.ToString();
                    break;
                case "Real32":
                    break;
                case "Visible String":
                    break;
                case "Octet String":
                    break;
                case "Unicode string":
                    break;
                case "Time of Day":
                    break;
                case "Time Difference":
                    break;
                case "Domain":
                    break;
                case "Int24":
                    break;
                case "Real64":
                    break;
                case "Int40":
                    break;
                case "Int48":
                    break;
                case "Int56":
                    break;
                case "Int64":
                    max = Int64.MaxValue.ToString();
                    min = Int64.MinValue.ToString();
                    break;
                case "Uint24":
                    break;
                case "Uint40":
                    break;
                case "Uint48":
                    break;
                case "Uint56":
                    break;
                case "UInt64":
                    max = UInt64.MaxValue.ToString();
                    min = UInt64.MinValue.ToString();
                    break;
                default:
                    break;
            }
            return Tuple.Create(max, min);
        }

        /// <summary>
        /// Reads SupportedObjects from the given EDS section and parses it as hex or decimal, the
        /// same way IsSDOItemValid does. It then appends keys "1" to "n" under that section, fills
        /// value in one GetMultiKey call and returns n. For example, "0xC" appends keys "1" to
        /// "12". When the text cannot be parsed, n is 0 and nothing is appended, but GetMultiKey
        /// still runs on whatever the lists already hold.
        /// </summary>
        public static int GetValidIndexCount(string type, string fileName, ref List<string> section, ref List<string> key, ref List<string> value)
        {
            int intValue;
            int maxIndex;
            var supportedObjects = EDSManager.GetString(fileName, type, "SupportedObjects");
            if (supportedObjects.Count() >= 3 && supportedObjects.Substring(0, 2) == "0x")
            {
                if (int.TryParse(supportedObjects.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intValue))
                {
                    maxIndex = intValue;
                }
                else
                {
                    maxIndex = 0;
                }
            }
            else
            {
                if (int.TryParse(supportedObjects, out intValue))
                {
                    maxIndex = intValue;
                }
                else
                {
                    maxIndex = 0;
                }
            }

            for (int i = 1; i <= maxIndex; i++)
            {
                section.Add(type);
                key.Add(i.ToString());
            }
            EDSManager.GetMultiKey(fileName, FieldbusType.CANopen, ref section, ref key, ref value);
            return maxIndex;
        }

        public static bool CheckSDORule(int selectModeIndex, List<string> sdoProperty, string subIndex = null)
        {
            // Elements 1, 2 and 3 are read, so the list needs at least four items; the result is
            // simply IsSDOItemValid's answer.
            if (SendSDORuleCheck.IsSDOItemValid(selectModeIndex, sdoProperty[1], sdoProperty[2], sdoProperty[3], subIndex))
            {
                return true;
            }
            return false;
        }
    }
}
