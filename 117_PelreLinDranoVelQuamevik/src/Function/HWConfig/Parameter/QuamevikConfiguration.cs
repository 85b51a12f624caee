/*
 * Holds one hardware-configuration parameter definition read from a DDF XML element, and converts
 * values between display text and the double form used for buffers. ParserDdfXml is the entry
 * point. It looks the item up in a static cache keyed by current UI culture, id, firmware,
 * parameter group and item index. On a miss it builds a new instance from the element's attributes
 * and child elements and stores it through SetExistConfiguration. The attributes are read in an
 * order that matters, since FieldType, Size and Type decide how Default, Minimum, Maximum and
 * combobox items are parsed. The Parse and Convert methods then serve a built instance, choosing
 * their behaviour from the field-type flags and the register list that parsing filled in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using RegisterType = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// QuamevikConfiguration
    /// This class stores data loaded in DDF.
    /// It does't update data in XML file.
    /// </summary>
    [Serializable]
    public sealed class QuamevikConfiguration : IDisposable
    {
        #region Constructor

        internal QuamevikConfiguration()
        { }

        #endregion

        #region Attribute

        public const string NODE_NAME = "Config";
        public const string DDF_ID = "DdfId";
        /// <summary>
        /// Placeholder text put into MinimumText and MaximumText where a field has no numeric
        /// limit: plain Password fields, combobox-style fields and Month fields.
        /// </summary>
        public const string NONEED_NUM_CHAR = "-";
        public const string PARAM_PREFIX = "P";
        /// <summary>
        /// Joins a group Id and the three-digit item index into Id when the element has no DdfId,
        /// e.g. group "G1" and item 7 give "G1-007".
        /// </summary>
        public const char PARAM_SPLIT_CHAR = '-';
        /// <summary>
        /// A DdfId containing this character makes ParserDdfXml treat the parameter as
        /// ParameterType.Bit, whatever its Type attribute says.
        /// </summary>
        public const char BITPARAM_SPLIT_CHAR = '.';

        /// <summary>
        /// Values compared against FieldAttribute, which ParserDdfXml reads as hexadecimal.
        /// IsHiddenParameter and IsReadOnly test for equality with single values, not for set bits,
        /// so a combined value such as 0x0005 matches neither HIDE nor READONLY.
        /// </summary>
        private const UInt16 PARAMETER = 0x0000;
        private const UInt16 READONLY = 0x0001;
        private const UInt16 READWRITE = 0x0002;
        private const UInt16 HIDE = 0x0004;
        private const UInt16 REFERENCE = 0x0008;
        private const UInt16 ASSOCIATE = 0x0010;
        private const UInt16 EXTEND = 0x0020;
        private const UInt16 NOTPARAMETER = 0x0040;

        /// <summary>
        /// Register units of the owning parameter group, used by the register-combobox conversions.
        /// ParserDdfXml assigns it on every call, cache hits included, so a shared cached instance
        /// carries the list passed with the most recent call.
        /// </summary>
        private List<RegisterUnit> registerList = null;

        /// <summary>
        /// Exposes the static cache filled by ParserDdfXml. Keys run language (current UI culture
        /// name), id, firmware, parameter group, and the innermost list is indexed by item
        /// position.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>>> TotalConfiguration
        {
            get { return totalConfiguration; }
        }

        /// <summary>
        /// Either "Param-" followed by the element's DdfId, or the group Id, '-' and a three-digit
        /// item index when there is no DdfId; stays null when ParserDdfXml got no element.
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// Item index passed to ParserDdfXml; GetExistConfiguration matches on it and
        /// SetExistConfiguration inserts at the same position in the cached list.
        /// </summary>
        public int Idx { get; internal set; }

        public string Unit { get; internal set; }

        public string Description { get; internal set; }

        /// <summary>
        /// Numeric default from ParseStringValue; for string and password fields it stays 0 and
        /// only DefaultValueText holds the value. Combobox default matching compares item values
        /// against it.
        /// </summary>
        public double Default { get; internal set; }

        public string DefaultValueText { get; internal set; }

        public double Minimum { get; internal set; }

        public string MinimumText { get; internal set; }

        public double Maximum { get; internal set; }

        public string MaximumText { get; internal set; }

        /// <summary>
        /// Parsed from the Address attribute as hexadecimal, e.g. "1A" gives 26; an empty attribute
        /// gives 0 while AddressText keeps the raw text.
        /// </summary>
        public int Address { get; internal set; }

        public string AddressText { get; internal set; }

        public string Type { get; internal set; }

        public ParameterType ParameterType { get; internal set; }

        /// <summary>
        /// Size attribute as read, doubled for StringAndASCII fields; e.g. Size="16" is stored as
        /// 32 and Maximum then becomes 16.
        /// </summary>
        public int Size { get; internal set; }

        public FieldType FieldType { get; internal set; }

        /// <summary>
        /// ParserDdfXml sets at most one of these six flags, chosen by an else-if chain over
        /// FieldType; the conversion methods below check them to decide whether they apply.
        /// </summary>
        public bool IsFieldTypeString { get; internal set; }

        public bool IsFieldTypePassword { get; internal set; }

        public bool IsFieldTypeComboBox { get; internal set; }

        public bool IsFieldTypeIPAddress { get; internal set; }

        public bool IsFieldTypeRegisterComboBox { get; internal set; }

        public bool IsFieldTypeRegisterStateComboBox { get; internal set; }

        public string HlpLinkFileName { get; internal set; }

        public int HlpLinkFilePage { get; internal set; }

        /// <summary>
        /// Raw FieldAttribute value parsed as 16-bit hexadecimal; compared by equality against the
        /// private flag constants.
        /// </summary>
        public short FieldAttribute { get; internal set; }

        public bool IsHiddenParameter
        {
            get
            {
                // Hidden when the field type is HideMode or the attribute is exactly HIDE
                // (0x0004).
                if (FieldType == FieldType.HideMode ||
                    FieldAttribute == HIDE)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // True only when FieldAttribute equals 0x0001 or 0x0002 exactly; any other value,
                // including 0 or a combination of bits, gives false.
                if ((FieldAttribute == READONLY) ||
                    (FieldAttribute == READWRITE))
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsUnsign
        {
            get
            {
                // Only the three unsigned integer types count; Bit, the float types and an unset
                // type give false.
                if (ParameterType == ParameterType.UInt8 ||
                    ParameterType == ParameterType.UInt16 ||
                    ParameterType == ParameterType.UInt32)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Maps display text to a boxed value. Items added by ParserDdfXml hold boxed doubles,
        /// which the unboxing cast in ParseComboBoxValue relies on. UpdateComboBoxItem can swap the
        /// whole dictionary, so the getter may return a different instance over time.
        /// </summary>
        private Dictionary<string, object> comboboxItem = new Dictionary<string, object>();

        public Dictionary<string, object> ComboboxItem
        {
            get { return comboboxItem; }
        }

        public string CheckboxName { get; internal set; }

        /// <summary>
        /// Filled by ParserDdfXml from AssociationGroup elements; each entry carries its source
        /// parameter, values, control, condition and destination items.
        /// </summary>
        private ObservableCollection<IAssociationGroup> associationGroupsList = new ObservableCollection<IAssociationGroup>();

        public ObservableCollection<IAssociationGroup> AssociationGroupsList
        {
            get { return associationGroupsList; }
        }

        #endregion

        #region

        /// <summary>
        /// Convert to string value
        /// </summary>
        /// <param name="value"> value double </param>
        /// <returns value="string"></returns>
        public string ConvertToString(double value)
        {
            // Formats with the current culture. For IP address fields, text that
            // IPAddress.TryParse accepts is rewritten as address text; otherwise the plain number
            // text is returned.
            string result = value.ToString();
            IPAddress ipvalue;
            if (IsFieldTypeIPAddress)
            {
                if (IPAddress.TryParse(result, out ipvalue))
                {
                    result = ipvalue.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Parse from string value
        /// </summary>
        /// <param name="valueString"> string value</param>
        /// <returns value="double"> modify to double value</returns>
        public double ParseStringValue(string valueString)
        {
            // Turns DDF value text into a double. Text containing "0X" in any case is read as hex
            // sized by ParameterType, and other text is parsed as a current-culture number.
            // valueString must not be null, since ToUpper is called on it before anything else.
            double returnValue = 0;
            // The test finds "0x" anywhere in the text, but the next step always drops the first
            // two characters, so the hex marker has to lead the string.
            if (valueString.ToUpper().IndexOf("0X") >= 0)
            {
                try
                {
                    string trimZeroXValueString = valueString.Substring(2, valueString.Length - 2);
                    int numberOfString = 0;
                    int beginIndex = 0;
                    // A ParameterType without a case here leaves the result 0 even for valid hex
                    // digits.
                    switch (ParameterType)
                    {
                        // Each integer case keeps only the rightmost digits that fit the type: 1
                        // for Bit, 2 for UInt8, 4 for 16-bit, 8 for 32-bit. E.g. UInt16 with
                        // "0x000000000000014d" reads "014d", which is 333. Shorter text makes
                        // beginIndex negative, Substring throws, and the catch below parses the
                        // whole string instead.
                        case ParameterType.Bit:
                            numberOfString = 1;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = byte.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        case ParameterType.UInt8:
                            numberOfString = 2;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = byte.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        // Signed cases read the digits as two's complement, so "0xFFFF" for Int16
                        // yields -1 while the same text for UInt16 yields 65535.
                        case ParameterType.Int16:
                            numberOfString = 4;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = short.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        case ParameterType.UInt16:
                            numberOfString = 4;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = ushort.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        case ParameterType.Int32:
                            numberOfString = 8;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = int.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        case ParameterType.UInt32:
                            numberOfString = 8;
                            beginIndex = trimZeroXValueString.Length - numberOfString;
                            returnValue = uint.Parse(trimZeroXValueString.Substring(beginIndex, numberOfString), NumberStyles.HexNumber);
                            break;

                        // Float32 and Double64 reinterpret the hex digits as the bits of an IEEE
                        // value instead of as an integer; see ConvertHexStringToFloat for an
                        // example.
                        case ParameterType.Float32:
                            returnValue = ConvertHexStringToFloat(trimZeroXValueString);
                            break;

                        case ParameterType.Double64:
                            returnValue = ConvertHexStringToDouble(trimZeroXValueString);
                            break;
                    }
                }
                catch (Exception)
                {
                    // upgrade / other exceptional case
                    // [ex] 0x000000000000014d -> upgrade / other exceptional case
                    returnValue = long.Parse(valueString.Substring(2, valueString.Length - 2), NumberStyles.HexNumber);
                    // Any parse failure in the switch lands here, and the whole digit string is
                    // read as a 64-bit integer; e.g. UInt16 with "0x14d" has only three digits and
                    // gives 333. If this parse fails too, its exception leaves the method.
                    return returnValue;
                }
            }
            else
            {
                double tempDouble;
                // Failure is not reported: unparsable text yields 0. NumberStyles.Number accepts
                // signs, thousands separators and the current culture's decimal point, but no
                // exponent.
                if (double.TryParse(valueString, NumberStyles.Number, CultureInfo.CurrentCulture, out tempDouble))
                {
                    returnValue = tempDouble;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Convert double to length of an Int back to double
        /// </summary>
        /// <param name="value"> value provided by project in value buffer </param>
        /// <returns> Convert double to length of an Int back to double </returns>
        public double ConvertToDouble(long value)
        {
            // Round-trips the value through ConvertToString and a current-culture double.TryParse,
            // returning 0 when the text does not parse as a number. The long converts to double
            // first, so values above 2^53 can lose low digits.
            double doubleValue;
            double.TryParse(ConvertToString(value), out doubleValue);
            return doubleValue;
        }

        /// <summary>
        /// Retrieve the value from the buffer and then it will be converted to the format of the HostLink string and processed by the asynchronous interaction thread.
        /// In addition, the parameter table for the String and IPAddress formats is processed specifically.
        /// </summary>
        public string ConvertBufferValueToString(double value)
        {
            // Same conversion as ConvertToString, but keyed on FieldType directly instead of the
            // IsFieldTypeIPAddress flag. For instances built by ParserDdfXml both tests agree,
            // because the flag is set exactly when FieldType is IPAddress.
            string result = value.ToString();
            IPAddress ipvalue;
            if (FieldType == FieldType.IPAddress)
            {
                if (IPAddress.TryParse(result, out ipvalue))
                {
                    result = ipvalue.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Write to buffer by the value of the combobox
        /// </summary>
        public double ParseComboBoxValue(string valueString)
        {
            // Returns 0 both when the field is not a combobox or state combobox and when the text
            // is not a key, so a caller cannot tell those cases from an item whose value is 0.
            double returnValue = 0;

            if (IsFieldTypeComboBox || IsFieldTypeRegisterStateComboBox)
            {
                if (ComboboxItem.ContainsKey(valueString))
                {
                    // Unboxing cast: the stored value must be a boxed double, as ParserDdfXml
                    // stores it; any other boxed type throws InvalidCastException here.
                    returnValue = (double)ComboboxItem[valueString];
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Convert to the value of the combobox text
        /// </summary>
        public string ConvertComboBoxValueToString(object value)
        {
            // Reverse of ParseComboBoxValue: maps a value to its display key, or to an empty
            // string when the field is not a combobox or state combobox or no item holds the
            // value.
            string result = string.Empty;

            if (IsFieldTypeComboBox || IsFieldTypeRegisterStateComboBox)
            {
                // ContainsValue uses object equality, so the argument must be boxed as the same
                // type as the stored values; a boxed int 3 does not equal a stored boxed double
                // 3.0 and yields an empty string.
                if (ComboboxItem.ContainsValue(value))
                {
                    // The key is then picked by comparing ToString forms; when several keys share
                    // a value, the first one enumerated wins.
                    result = ComboboxItem.FirstOrDefault(x => x.Value.ToString() == value.ToString()).Key;
                }
            }

            return result;
        }

        /// <summary>
        /// Convert to the value of the string
        /// </summary>
        public double ParseIPAddressValue(string valueString)
        {
            // Turns dotted address text into its 32-bit number in network byte order; text that
            // IPAddress.TryParse rejects leaves address null and the result 0.
            double returnValue = 0;

            if (IsFieldTypeIPAddress)
            {
                IPAddress address;
                IPAddress.TryParse(valueString, out address);
                if (address != null)
                {
                    byte[] bytes = address.GetAddressBytes();
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytes);
                    }
                    returnValue = BitConverter.ToUInt32(bytes, 0);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Convert to the value of the value
        /// </summary>
        public string ConvertIPAddressValueToString(object value)
        {
            // Formats a stored number back as address text by handing its ToString form to
            // IPAddress.TryParse; a value that does not parse gives an empty string, as does a
            // non-IP field.
            string result = string.Empty;

            if (IsFieldTypeIPAddress)
            {
                IPAddress address;
                IPAddress.TryParse(value.ToString(), out address);
                if (address != null)
                {
                    result = address.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Convert to the value of the register combobox value
        /// </summary>
        public double ParseRegisterComboBoxValue(string valueString)
        {
            // Turns register text such as "MX100.12" or "X100" into a memory address through the
            // units of this field's word or bit kind. registerList must be set, as ParserDdfXml
            // does, because the lookup below sits outside the try.
            double returnValue = 0;

            if (IsFieldTypeRegisterComboBox || IsFieldTypeRegisterStateComboBox)
            {
                bool canDot = false;

                string deviceName;
                string deviceStart;

                // With a dot, "MX100.12" gives device "MX" and start "100.12" and asks for a unit
                // that allows dotted addresses. The fraction may be empty, so "MX100." also lands
                // here, with start "100.".
                if (Regex.IsMatch(valueString, @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$")) //[ex:MX100.12][MX23456.1234]
                {
                    canDot = true;
                    deviceName = Regex.Replace(valueString, @"[^a-zA-Z]", ""); //Get MX/M from [MX100.21]
                    deviceStart = Regex.Replace(valueString, @"[^0-9\.]", ""); //Get 100.21 from [MX100.21]
                }
                else if (Regex.IsMatch(valueString, @"^[a-zA-Z]{1,2}[0-9]+$")) //[ex:MX100][MX23456] [X100] [Y100]
                {
                    // Without a dot, "X100" gives device "X" and start "100", matched against
                    // units that do not allow dots.
                    deviceName = Regex.Replace(valueString, @"[^a-zA-Z]", ""); //Get MX/M/X/Y from [MX100]
                    deviceStart = Regex.Replace(valueString, @"[^0-9]", ""); //Get 100 from [MX100]
                }
                else
                {
                    // Any other text, e.g. three letters or letters alone, keeps only its letters
                    // as the device name and starts at "0".
                    deviceName = Regex.Replace(valueString, @"[^a-zA-Z]", "");
                    deviceStart = "0";
                }

                // The device lookup keys on name, on the word/bit kind taken from FieldType, and
                // on the dot flag chosen above; see the overload of GetRegisterUnitByDeviceName
                // that takes canDot.
                RegisterUnit regUnit = GetRegisterUnitByDeviceName(deviceName, canDot);

                UInt64 registerValue = 0;
                try
                {
                    // Any exception from the conversion is swallowed, and the result is whatever
                    // registerValue then holds: 0 unless the call wrote it.
                    RegisterUnit.ConvertToHexMemAddress(regUnit, deviceStart, out registerValue);
                }
                catch (Exception)
                {
                    //Invalid Location
                }

                returnValue = registerValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Convert to the value of the string
        /// </summary>
        public string ConvertRegisterComboBoxValueToString(object value)
        {
            // Reverse of ParseRegisterComboBoxValue: turns a stored address back into user text,
            // searching only units of the field's word or bit kind; any exception yields an empty
            // string.
            string result = string.Empty;

            if (IsFieldTypeRegisterComboBox || IsFieldTypeRegisterStateComboBox)
            {
                try
                {
                    // Convert.ToUInt64 rounds a fractional double to the nearest integer, with
                    // halves going to even, and throws for values that round below zero; the catch
                    // turns that into an empty result.
                    UInt64 temp = Convert.ToUInt64(value);

                    List<RegisterUnit> matchDevices = new List<RegisterUnit>();

                    // Word fields search word units, and the bit and 17XX fields search bit units.
                    // The state types RegisterBitDeviceReadOnly and
                    // RegisterWordDeviceStatusReadOnly match neither branch, so matchDevices stays
                    // empty for them.
                    if (FieldType == FieldType.RegisterWordDeviceReadWrite ||
                        FieldType == FieldType.RegisterWordDeviceReadOnly)
                    {
                        matchDevices = registerList.Where(x => x.Type == RegisterType.WORD).ToList();
                    }
                    else if (FieldType == FieldType.RegisterBitDeviceReadWrite ||
                             FieldType == FieldType.RegisterWordDeviceOnlyBit17XX ||
                             FieldType == FieldType.RegisterBitDeviceOnlyBit17XX)
                    {
                        matchDevices = registerList.Where(x => x.Type == RegisterType.BIT).ToList();
                    }

                    RegisterUnit.ConvertToUserAddress(matchDevices, temp, out result);
                }
                catch (Exception)
                {
                    //Invalid Location
                }
            }

            return result;
        }

        #endregion

        #region Local Functions

        /// <summary>
        /// Process-wide cache shared by every instance and caller. Entries are added by
        /// SetExistConfiguration, and this class never removes them, so each parameter is parsed
        /// once per culture, id, firmware and group.
        /// </summary>
        static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>>> totalConfiguration = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>>>();

        public static QuamevikConfiguration GetExistConfiguration(string language, string id, string firmware, QuamevikParameterGroup group, int itemId)
        {
            // Finds a cached configuration; a missing key at any level gives null, which makes
            // ParserDdfXml parse the element.
            QuamevikConfiguration rtn = null;

            if (totalConfiguration.ContainsKey(language) && totalConfiguration[language].ContainsKey(id) &&
                totalConfiguration[language][id].ContainsKey(firmware) &&
                totalConfiguration[language][id][firmware].ContainsKey(group))
            {
                foreach (var list in totalConfiguration[language][id][firmware][group])
                {
                    // When some entry's Idx equals itemId, the entry returned is the one at list
                    // position itemId. This relies on each item sitting at the position equal to
                    // its index, where SetExistConfiguration's Insert places it.
                    if (list.Idx == itemId)
                    {
                        rtn = totalConfiguration[language][id][firmware][group][itemId];
                    }
                }
            }

            return rtn;
        }

        public void SetExistConfiguration(string language, string id, string firmware, QuamevikParameterGroup group, int itemId, QuamevikConfiguration configuration)
        {
            // Stores a configuration in the static cache, creating only the missing levels: the
            // fresh containers built here are attached at the first level that lacks its key, and
            // otherwise discarded. The configuration argument is stored, not the instance the
            // method is called on.
            List<QuamevikConfiguration> configurationList = new List<QuamevikConfiguration>();
            Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>> groupConfiguration =
                new Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>();
            Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>> firmwareConfiguration =
                new Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>();
            Dictionary<string, Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>> idConfiguration =
                new Dictionary<string, Dictionary<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>>();


            if (!totalConfiguration.ContainsKey(language))
            {
                // List.Insert throws ArgumentOutOfRangeException for an index above the list's
                // count. A new list therefore accepts only itemId 0, and later items of a group
                // may not skip a position.
                configurationList.Insert(itemId, configuration);
                groupConfiguration.Add(group, configurationList);
                firmwareConfiguration.Add(firmware, groupConfiguration);
                idConfiguration.Add(id, firmwareConfiguration);
                totalConfiguration.Add(language, idConfiguration);
            }
            else
            {
                if (!totalConfiguration[language].ContainsKey(id))
                {
                    configurationList.Insert(itemId, configuration);
                    groupConfiguration.Add(group, configurationList);
                    firmwareConfiguration.Add(firmware, groupConfiguration);
                    totalConfiguration[language].Add(id, firmwareConfiguration);
                }
                else
                {
                    if (!totalConfiguration[language][id].ContainsKey(firmware))
                    {
                        configurationList.Insert(itemId, configuration);
                        groupConfiguration.Add(group, configurationList);
                        totalConfiguration[language][id].Add(firmware, groupConfiguration);
                    }
                    else
                    {
                        if (!totalConfiguration[language][id][firmware].ContainsKey(group))
                        {
                            configurationList.Insert(itemId, configuration);
                            totalConfiguration[language][id][firmware].Add(group, configurationList);
                        }
                        else
                        {
                            // Insert shifts later entries up rather than replacing one, so storing
                            // the same itemId twice moves the earlier entry to the next position.
                            totalConfiguration[language][id][firmware][group].Insert(itemId, configuration);
                        }
                    }
                }
            }
        }

        public static QuamevikConfiguration ParserDdfXml(XElement source, string id, string firmware, QuamevikParameterGroup quamevikParameterGroup, int itemId)
        {
            // Returns the configuration for this element, parsing it only on a cache miss. The
            // cache key uses the current UI culture name at call time, so after a language change
            // a later call parses the element again into a separate branch.
            QuamevikConfiguration tempConfiguration = GetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware,
                quamevikParameterGroup, itemId);
            if (tempConfiguration != null)
            {
                // On a hit, the source element is ignored and only the register list is refreshed
                // from the group passed in.
                tempConfiguration.registerList = quamevikParameterGroup.RegisterList;
            }

            if (tempConfiguration == null)
            {
                // Nothing below caches the instance until the final SetExistConfiguration call, so
                // an exception while reading attributes leaves the cache untouched and a later
                // call parses the element again.
                tempConfiguration = new QuamevikConfiguration();
                tempConfiguration.registerList = quamevikParameterGroup.RegisterList;

                // A null element produces a configuration with only its register list set, and
                // that empty configuration is still cached.
                if (source != null)
                {
                    XAttribute description = source.Attribute("Description");
                    if (description != null)
                    {
                        tempConfiguration.Description = description.Value;
                    }

                    XAttribute unit = source.Attribute("Unit");
                    if (unit != null)
                    {
                        tempConfiguration.Unit = unit.Value;
                    }

                    XAttribute ddfId = source.Attribute(DDF_ID);
                    if (ddfId != null)
                    {
                        // Id comes from DdfId when present, e.g. DdfId "120" gives "Param-120";
                        // Idx is the item index in both branches.
                        tempConfiguration.Id = "Param-" + ddfId.Value;

                        #region Alarm
                        tempConfiguration.Idx = itemId;
                        #endregion
                    }
                    else
                    {
                        // Without a DdfId, Id is the group Id, '-' and the index padded to three
                        // digits, e.g. index 7 gives "...-007"; indexes above 999 simply get more
                        // digits.
                        tempConfiguration.Id = quamevikParameterGroup.Id + PARAM_SPLIT_CHAR + itemId.ToString("D3");
                        tempConfiguration.Idx = itemId;
                    }

                    XAttribute fieldType = source.Attribute("FieldType");
                    if (fieldType != null)
                    {
                        // Enum.Parse here is case-sensitive and throws ArgumentException for a
                        // name FieldType does not define, which aborts the whole parse.
                        tempConfiguration.FieldType = (FieldType)Enum.Parse(typeof(FieldType), fieldType.Value);

                        // The chain is exclusive, so a field type falls into at most one flag
                        // group; types in none of them, Password and HideMode among them, leave
                        // all flags false.
                        if (tempConfiguration.FieldType == FieldType.StringShortPasswordReadOnly ||
                            tempConfiguration.FieldType == FieldType.StringShortPasswordReadWite ||
                            tempConfiguration.FieldType == FieldType.StringNumberOnlyReadOnly ||
                            tempConfiguration.FieldType == FieldType.StringNumberOnlyReadWite ||
                            tempConfiguration.FieldType == FieldType.StringAndASCII)
                        {
                            tempConfiguration.IsFieldTypeString = true;
                        }
                        else if (tempConfiguration.FieldType == FieldType.StringLongPasswordReadOnly ||
                            tempConfiguration.FieldType == FieldType.StringLongPasswordReadWite ||
                            tempConfiguration.FieldType == FieldType.ASCII)
                        {
                            tempConfiguration.IsFieldTypePassword = true;
                        }
                        else if(tempConfiguration.FieldType == FieldType.ComboboxText ||
                            tempConfiguration.FieldType == FieldType.ComboboxImage ||
                            tempConfiguration.FieldType == FieldType.Event ||
                            tempConfiguration.FieldType == FieldType.Month)
                        {
                            tempConfiguration.IsFieldTypeComboBox = true;
                        }
                        else if (tempConfiguration.FieldType == FieldType.IPAddress)
                        {
                            tempConfiguration.IsFieldTypeIPAddress = true;
                        }
                        else if (tempConfiguration.FieldType == FieldType.RegisterWordDeviceReadWrite ||
                             tempConfiguration.FieldType == FieldType.RegisterWordDeviceReadOnly ||
                             tempConfiguration.FieldType == FieldType.RegisterWordDeviceOnlyBit17XX ||
                             tempConfiguration.FieldType == FieldType.RegisterBitDeviceReadWrite ||
                             tempConfiguration.FieldType == FieldType.RegisterBitDeviceOnlyBit17XX)
                        {
                            tempConfiguration.IsFieldTypeRegisterComboBox = true;
                        }
                        else if(tempConfiguration.FieldType == FieldType.RegisterBitDeviceReadOnly ||
                            tempConfiguration.FieldType == FieldType.RegisterWordDeviceStatusReadOnly)
                        {
                            tempConfiguration.IsFieldTypeRegisterStateComboBox = true;
                        }
                    }

                    XAttribute size = source.Attribute("Size");
                    if (size != null)
                    {
                        // FieldType is already known here, so StringAndASCII sizes are doubled
                        // before Maximum reads Size later; non-numeric text makes Convert.ToInt32
                        // throw FormatException.
                        tempConfiguration.Size = Convert.ToInt32(size.Value);
                        if (tempConfiguration.FieldType == FieldType.StringAndASCII)
                        {
                            tempConfiguration.Size *= 2;
                        }
                    }

                    XAttribute parameterType = source.Attribute("Type");
                    if (parameterType != null)
                    {
                        // ParameterType is set only when a Type attribute exists, and a DdfId
                        // containing '.' overrides it to Bit, e.g. DdfId "120.3".
                        if (ddfId != null && ddfId.Value.Contains(BITPARAM_SPLIT_CHAR))
                        {
                            tempConfiguration.ParameterType = ParameterType.Bit;
                        }
                        else
                        {
                            // The match ignores case; a type text not listed here leaves
                            // ParameterType unchanged at its default.
                            switch (parameterType.Value.ToLower())
                            {
                                case "u8":
                                    tempConfiguration.ParameterType = ParameterType.UInt8;
                                    break;
                                case "s16":
                                    tempConfiguration.ParameterType = ParameterType.Int16;
                                    break;
                                case "u16":
                                    tempConfiguration.ParameterType = ParameterType.UInt16;
                                    break;
                                case "s32":
                                    tempConfiguration.ParameterType = ParameterType.Int32;
                                    break;
                                case "u32":
                                    tempConfiguration.ParameterType = ParameterType.UInt32;
                                    break;
                                case "fl32":
                                    tempConfiguration.ParameterType = ParameterType.Float32;
                                    break;
                                case "fl64":
                                    tempConfiguration.ParameterType = ParameterType.Double64;
                                    break;
                            }
                        }
                    }

                    XAttribute defaultValue = source.Attribute("Default");
                    if (defaultValue != null)
                    {
                        // Default comes after Type because ParseStringValue sizes hex text by
                        // ParameterType. String and password defaults stay as raw text; numeric
                        // ones are parsed and reformatted, e.g. UInt16 "0x000A" gives Default 10
                        // and text "10".
                        if (tempConfiguration.IsFieldTypeString || tempConfiguration.IsFieldTypePassword)
                        {
                            tempConfiguration.DefaultValueText = defaultValue.Value;
                        }
                        else
                        {
                            tempConfiguration.Default = tempConfiguration.ParseStringValue(defaultValue.Value);
                            tempConfiguration.DefaultValueText = tempConfiguration.ConvertToString(tempConfiguration.Default);
                        }
                    }

                    XAttribute minimumValue = source.Attribute("Minimum");
                    if (minimumValue != null)
                    {
                        // Plain Password fields get "-" and keep Minimum 0; StringAndASCII fields
                        // always start at 0, whatever the attribute says.
                        if (tempConfiguration.FieldType == FieldType.Password)
                        {
                            tempConfiguration.MinimumText = NONEED_NUM_CHAR;
                        }
                        else if (tempConfiguration.FieldType == FieldType.StringAndASCII)
                        {
                            tempConfiguration.Minimum = 0;
                            tempConfiguration.MinimumText = "0";
                        }
                        else if (minimumValue.Value != "*")
                        {
                            tempConfiguration.Minimum = tempConfiguration.ParseStringValue(minimumValue.Value);
                            tempConfiguration.MinimumText = tempConfiguration.ConvertToString(tempConfiguration.Minimum);
                        }
                        else
                        {
                            // A "*" minimum takes the type's lower limit, e.g. Int16 gives -32768
                            // and Float32 gives float.MinValue, the most negative float; Bit or an
                            // unset type keeps 0.
                            switch (tempConfiguration.ParameterType)
                            {
                                case ParameterType.UInt8:
                                    tempConfiguration.Minimum = byte.MinValue;
                                    break;
                                case ParameterType.Int16:
                                    tempConfiguration.Minimum = short.MinValue;
                                    break;
                                case ParameterType.UInt16:
                                    tempConfiguration.Minimum = ushort.MinValue;
                                    break;
                                case ParameterType.Int32:
                                    tempConfiguration.Minimum = int.MinValue;
                                    break;
                                case ParameterType.UInt32:
                                    tempConfiguration.Minimum = uint.MinValue;
                                    break;
                                case ParameterType.Float32:
                                    tempConfiguration.Minimum = float.MinValue;
                                    break;
                                case ParameterType.Double64:
                                    tempConfiguration.Minimum = double.MinValue;
                                    break;
                            }
                            tempConfiguration.MinimumText = tempConfiguration.ConvertToString(tempConfiguration.Minimum);
                        }
                    }

                    XAttribute maximumValue = source.Attribute("Maximum");
                    if (maximumValue != null)
                    {
                        // Maximum follows the same pattern as Minimum: Password gets "-", and "*"
                        // takes the type limit.
                        if (tempConfiguration.FieldType == FieldType.Password)
                        {
                            tempConfiguration.MaximumText = NONEED_NUM_CHAR;
                        }
                        else if (maximumValue.Value != "*")
                        {
                            tempConfiguration.Maximum = tempConfiguration.ParseStringValue(maximumValue.Value);
                            if (tempConfiguration.FieldType == FieldType.StringAndASCII)
                            {
                                // For StringAndASCII, the parsed attribute is replaced by half the
                                // doubled Size, which is the original Size again, e.g. 16 becomes
                                // 32 and then 16. A "*" maximum skips this and takes the type
                                // limit instead.
                                tempConfiguration.Maximum = tempConfiguration.Size / 2;
                            }
                            tempConfiguration.MaximumText = tempConfiguration.ConvertToString(tempConfiguration.Maximum);
                        }
                        else
                        {
                            // A "*" maximum takes the type's upper limit, e.g. UInt16 gives 65535
                            // and UInt32 gives 4294967295.
                            switch (tempConfiguration.ParameterType)
                            {
                                case ParameterType.UInt8:
                                    tempConfiguration.Maximum = byte.MaxValue;
                                    break;
                                case ParameterType.Int16:
                                    tempConfiguration.Maximum = short.MaxValue;
                                    break;
                                case ParameterType.UInt16:
                                    tempConfiguration.Maximum = ushort.MaxValue;
                                    break;
                                case ParameterType.Int32:
                                    tempConfiguration.Maximum = int.MaxValue;
                                    break;
                                case ParameterType.UInt32:
                                    tempConfiguration.Maximum = uint.MaxValue;
                                    break;
                                case ParameterType.Float32:
                                    tempConfiguration.Maximum = float.MaxValue;
                                    break;
                                case ParameterType.Double64:
                                    tempConfiguration.Maximum = double.MaxValue;
                                    break;
                            }
                            tempConfiguration.MaximumText = tempConfiguration.ConvertToString(tempConfiguration.Maximum);
                        }
                    }

                    XAttribute address = source.Attribute("Address");
                    if (address != null)
                    {
                        // Hex parse, so "1A" gives 26; text that is not hexadecimal throws
                        // FormatException and aborts the parse.
                        tempConfiguration.Address = string.IsNullOrEmpty(address.Value) ? 0 : Convert.ToInt32(address.Value, 16);
                        tempConfiguration.AddressText = address.Value;
                    }

                    XAttribute hlpLinkFileName = source.Attribute("HlpLinkFileName");
                    if (hlpLinkFileName != null)
                    {
                        tempConfiguration.HlpLinkFileName = hlpLinkFileName.Value;
                    }

                    XAttribute hlpLinkFilePage = source.Attribute("HlpLinkFilePage");
                    if (hlpLinkFilePage != null)
                    {
                        // Unlike Address and FieldAttribute, the help page number is decimal.
                        tempConfiguration.HlpLinkFilePage = string.IsNullOrEmpty(hlpLinkFilePage.Value) ? 0 : Convert.ToInt32(hlpLinkFilePage.Value, 10);
                    }

                    XAttribute fieldTypeSetting = source.Attribute("FieldAttribute");
                    if (fieldTypeSetting != null)
                    {
                        // Read as 16-bit hex, e.g. "4" gives HIDE; "FFFF" gives -1, because
                        // Convert.ToInt16 treats a four-digit hex value as two's complement.
                        tempConfiguration.FieldAttribute = string.IsNullOrEmpty(fieldTypeSetting.Value) ? (short)0 : Convert.ToInt16(fieldTypeSetting.Value, 16);
                    }

                    XAttribute checkBoxName = source.Attribute("CheckboxName");
                    if (checkBoxName != null)
                    {
                        tempConfiguration.CheckboxName = checkBoxName.Value;
                    }

                    // ComboboxItem elements are read only for combobox, register-combobox and
                    // register-state-combobox fields, and at any depth below the element, since
                    // Descendants is used.
                    var comboboxItemList = source?.Descendants("ComboboxItem");
                    if (comboboxItemList != null)
                    {
                        if (tempConfiguration.IsFieldTypeComboBox ||
                            tempConfiguration.IsFieldTypeRegisterComboBox || 
                            tempConfiguration.IsFieldTypeRegisterStateComboBox)
                        {
                            bool findIsDefault = false;
                            foreach (var comboboxItem in comboboxItemList)
                            {
                                string key = comboboxItem.Attribute("Key")?.Value;
                                // Each item's Value is parsed like Default, so hex text is sized
                                // by ParameterType; an item without a Value attribute hands null
                                // to ParseStringValue, which throws on it.
                                double value = tempConfiguration.ParseStringValue(comboboxItem.Attribute("Value")?.Value);
                                if (key != null)
                                {
                                    // Items with no Key are skipped; a repeated key makes
                                    // Dictionary.Add throw ArgumentException.
                                    tempConfiguration.comboboxItem.Add(key, value);

                                    // The first item whose value equals Default by exact double
                                    // comparison supplies DefaultValueText; later equal items are
                                    // ignored.
                                    if (!findIsDefault && value == tempConfiguration.Default)
                                    {
                                        if (tempConfiguration.IsFieldTypeRegisterComboBox)
                                        {
                                            // Register comboboxes show the unit's start address
                                            // instead of the key, e.g. a dot-capable unit "MX"
                                            // starting at 100 with lower bound 0 gives "MX100.0".
                                            // The lookup result is used unchecked, so the key has
                                            // to name a unit of the field's word/bit kind in
                                            // registerList.
                                            RegisterUnit foundRegUnit = tempConfiguration.GetRegisterUnitByDeviceName(key);
                                            string deviceAndAddr = foundRegUnit.DeviceName + foundRegUnit.DeviceStart.ToString();

                                            if (foundRegUnit.CanDot)
                                            {
                                                deviceAndAddr += ".";
                                                deviceAndAddr += foundRegUnit.DotRange.LowerBound.ToString();
                                            }

                                            tempConfiguration.DefaultValueText = deviceAndAddr;
                                        }
                                        else
                                        {
                                            tempConfiguration.DefaultValueText = key;
                                        }
                                        findIsDefault = true;
                                    }
                                }
                            }

                            // When no item matched Default, the first key the dictionary
                            // enumerates becomes the default text, formatted the same way.
                            if (!findIsDefault && tempConfiguration.comboboxItem.Count > 0)
                            {
                                string firstKey = tempConfiguration.comboboxItem.Keys.First();

                                if (tempConfiguration.IsFieldTypeRegisterComboBox)
                                {
                                    RegisterUnit foundRegUnit = tempConfiguration.GetRegisterUnitByDeviceName(firstKey);
                                    string deviceAndAddr = foundRegUnit.DeviceName + foundRegUnit.DeviceStart.ToString();

                                    if (foundRegUnit.CanDot)
                                    {
                                        deviceAndAddr += ".";
                                        deviceAndAddr += foundRegUnit.DotRange.LowerBound.ToString();
                                    }

                                    tempConfiguration.DefaultValueText = deviceAndAddr;
                                }
                                else
                                {
                                    tempConfiguration.DefaultValueText = firstKey;
                                }
                            }

                            // Combobox-style fields have no numeric range to show, so both limits
                            // display "-", replacing any text set from the Minimum or Maximum
                            // attributes.
                            tempConfiguration.MinimumText = NONEED_NUM_CHAR;
                            tempConfiguration.MaximumText = NONEED_NUM_CHAR;
                        }
                    }

                    // Month fields get one item per QuamevikTimeZone member, taken in the order
                    // Enum.GetValues returns them (sorted by underlying value) and valued 0, 1, 2
                    // by position rather than by the members' own values. Month is also a combobox
                    // type, so ComboboxItem elements were added above, and a key repeated here
                    // makes Add throw.
                    if (tempConfiguration.FieldType == FieldType.Month)
                    {
                        bool findIsDefault = false;
                        double index = 0;
                        foreach (var item in Enum.GetValues(typeof(QuamevikTimeZone)).Cast<QuamevikTimeZone>().ToList())
                        {
                            // The display text is the member's Description attribute when it has
                            // one, otherwise its name.
                            object[] attributes = (object[])item.GetType().GetField(item.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                            string value = string.Empty;
                            if (attributes.Length > 0)
                            {
                                value = ((DescriptionAttribute)attributes[0]).Description;
                            }
                            else
                            {
                                value = item.ToString();
                            }
                            tempConfiguration.comboboxItem.Add(value, index);

                            // A match here overwrites any DefaultValueText set by the combobox
                            // loop above; this loop keeps its own findIsDefault flag.
                            if (!findIsDefault && index == tempConfiguration.Default)
                            {
                                tempConfiguration.DefaultValueText = value;
                                findIsDefault = true;
                            }

                            index++;
                        }

                        tempConfiguration.MinimumText = NONEED_NUM_CHAR;
                        tempConfiguration.MaximumText = NONEED_NUM_CHAR;

                        // With no match, the first key enumerated becomes the default text; that
                        // key may be a ComboboxItem key rather than a time-zone entry.
                        if (!findIsDefault && tempConfiguration.comboboxItem.Count > 0)
                        {
                            string firstKey = tempConfiguration.comboboxItem.Keys.First();
                            tempConfiguration.DefaultValueText = firstKey;
                        }
                    }

                    var associationGroupList = source?.Descendants("AssociationGroup");
                    if (associationGroupList != null)
                    {
                        foreach (var associationGroup in associationGroupList)
                        {
                            AssociationGroup temp = new AssociationGroup();
                            // Every attribute read in this block is required: a missing one makes
                            // .Value throw NullReferenceException. Control and Condition are
                            // integers cast straight to their enums, so numbers the enums do not
                            // define pass through unchanged.
                            temp.SrcParamNo = associationGroup.Attribute("SrcParamNo").Value;
                            temp.SrcBitNo = associationGroup.Attribute("SrcBitNo").Value;
                            temp.SrcValueText1 = associationGroup.Attribute("SrcValueText1").Value;
                            temp.SrcValueText2 = associationGroup.Attribute("SrcValueText2").Value;
                            temp.DstValueText = associationGroup.Attribute("DstValueText").Value;
                            temp.Control = (AssociationControl)int.Parse(associationGroup.Attribute("Control").Value);
                            temp.Condition = (AssociationCondition)int.Parse(associationGroup.Attribute("Condition").Value);

                            // AssociationItemsList is always created here, and it is empty when
                            // the group has no AssociationItem elements at any depth.
                            var associationItemList = associationGroup?.Descendants("AssociationItem");
                            if (associationItemList != null)
                            {
                                temp.AssociationItemsList = new List<IAssociationItem>();

                                foreach (var associationItem in associationItemList)
                                {
                                    AssociationItem item = new AssociationItem();
                                    item.DstBitNo = associationItem.Attribute("DstBitNo").Value;
                                    item.DstParamNo = associationItem.Attribute("DstParamNo").Value;
                                    item.DstGroupNo = associationItem.Attribute("DstGroupNo").Value;
                                    temp.AssociationItemsList.Add(item);
                                }
                            }

                            tempConfiguration.associationGroupsList.Add(temp);
                        }
                    }
                }

                // Caches the new instance, even one built from a null element, so later calls with
                // the same keys get this object back.
                tempConfiguration.SetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware,
                    quamevikParameterGroup, itemId, tempConfiguration);
            }

            return tempConfiguration;
        }

        public static void UpdateComboBoxItem(QuamevikConfiguration configuration, Dictionary<string, object> newComboboxItem)
        {
            // Replaces the dictionary reference, not its contents; cached instances are shared, so
            // every holder of this configuration sees the new items. ParseComboBoxValue expects
            // the new values to be boxed doubles.
            configuration.comboboxItem = newComboboxItem;
        }

        /// <summary>
        /// Releases nothing and leaves the instance in the static cache.
        /// </summary>
        public void Dispose()
        { }

        private float ConvertHexStringToFloat(string inHexString)
        {
            string hexString = inHexString;

            // Each pair of hex digits becomes a byte in text order, e.g. "3F800000" gives
            // {3F,80,00,00}. An odd digit count throws ArgumentOutOfRangeException on the last
            // pair, which the catch in ParseStringValue handles.
            var bytes = Enumerable.Range(0, hexString.Length)
                                .Where(x => x % 2 == 0)
                                .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                                .ToArray();
            // Reversing turns the big-endian text order into the layout BitConverter reads on a
            // little-endian host: {00,00,80,3F} reads as 1.0f. With more than four bytes only the
            // last four digit pairs count, and fewer than four make ToSingle throw.
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        private string ReverseFloatBackToHexString(float hexFloat)
        {
            // Inverse of ConvertHexStringToFloat: 1.0f gives "0x3F800000" on a little-endian host.
            var bytes = BitConverter.GetBytes(hexFloat);
            Array.Reverse(bytes);
            string hexString = "0x" + BitConverter.ToString(bytes).Replace("-", "");
            return hexString;
        }

        private double ConvertHexStringToDouble(string inHexString)
        {
            string hexString = inHexString;

            // Same pairing as the float version, read as eight bytes, e.g. "3FF0000000000000"
            // gives 1.0; when more digits are given, only the last eight pairs count.
            var bytes = Enumerable.Range(0, hexString.Length)
                                .Where(x => x % 2 == 0)
                                .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                                .ToArray();
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }

        private string ReverseDoubleBackToHexString(double hexDouble)
        {
            // Inverse of ConvertHexStringToDouble: 1.0 gives "0x3FF0000000000000" on a
            // little-endian host.
            var bytes = BitConverter.GetBytes(hexDouble);
            Array.Reverse(bytes);
            string hexString = "0x" + BitConverter.ToString(bytes).Replace("-", "");
            return hexString;
        }

        private RegisterUnit GetRegisterUnitByDeviceName(string deviceName)
        {
            RegisterType regType;
            // Word fields plus RegisterBitDeviceReadOnly search word units; every other field
            // type, RegisterWordDeviceOnlyBit17XX and RegisterWordDeviceStatusReadOnly included,
            // searches bit units.
            if (FieldType == FieldType.RegisterWordDeviceReadWrite ||
                FieldType == FieldType.RegisterWordDeviceReadOnly ||
                FieldType == FieldType.RegisterBitDeviceReadOnly)
            {
                regType = RegisterType.WORD;
            }
            else
            {
                regType = RegisterType.BIT;
            }

            // Exact, case-sensitive name match with no dot test; returns the first unit found, or
            // the default when none matches. registerList must be set.
            return registerList.Find(regUnt => { return (regUnt.DeviceName.Equals(deviceName) && regUnt.Type == regType); });
        }

        private RegisterUnit GetRegisterUnitByDeviceName(string deviceName, bool canDot)
        {
            RegisterType regType;
            // Same word/bit split as the overload without canDot.
            if (FieldType == FieldType.RegisterWordDeviceReadWrite ||
                FieldType == FieldType.RegisterWordDeviceReadOnly ||
                FieldType == FieldType.RegisterBitDeviceReadOnly)
            {
                regType = RegisterType.WORD;
            }
            else
            {
                regType = RegisterType.BIT;
            }

            // Same match plus the dot flag, so "MX100" and "MX100.0" can resolve to different
            // units of the same device name.
            return registerList.Find(regUnt => { return (regUnt.DeviceName.Equals(deviceName) && regUnt.Type == regType && regUnt.CanDot == canDot); });
        }

        #endregion
    }
}
