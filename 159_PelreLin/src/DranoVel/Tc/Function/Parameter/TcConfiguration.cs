/*
 * Reads one parameter's definition from an XML description element into a TcConfiguration and
 * caches each result in a static nested dictionary. The cache is keyed by UI culture name, id,
 * firmware, parameter group and item index. ParserDdfXml first asks GetExistConfiguration for a
 * cached object. Only on a miss does it read the attributes, in an order that settles the type,
 * field attribute and range before the default text, reference links and combo items, and then it
 * stores the object through SetExistConfiguration. The instance methods convert between doubles
 * and the decimal or "0x" hexadecimal text shown to users, based on ParameterType, IsHexType and
 * ComboboxItem. Cached objects are shared, so a later change such as UpdateComboBoxItem is seen by
 * every caller that uses the same key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;


namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    /// <summary>
    /// Holds one parsed parameter: its identity, its numeric range and default with their display
    /// text, its field-kind flags, a combo box key-to-value table, reference links to other
    /// parameters and its association groups. Only code inside this assembly can create or fill
    /// one, because the constructor and all property setters are internal.
    /// </summary>
    [Serializable]
    public class TcConfiguration : IDisposable
    {
        #region ===== Constant definition       =====

        // Tc xml Node Name
        public const string NODE_NAME = "Config";
        /// <summary>
        /// When this attribute is present, the Id becomes "Param-" followed by its value, and a '.'
        /// inside the value forces the U1 parameter type.
        /// </summary>
        public const string DDF_ID = "DdfId";

        // Format string
        public const string NONEED_NUM_CHAR = "-";
        public const string PARAM_PREFIX = "P";
        /// <summary>
        /// Joins the group id to the three-digit item index in generated ids. A reference text is
        /// accepted only if it contains this character.
        /// </summary>
        public const char PARAM_SPLIT_CHAR = '-';
        /// <summary>
        /// A reference text such as "P00-02.Max" is split at this character, and the part before it
        /// becomes the referenced parameter id.
        /// </summary>
        public const char BITPARAM_SPLIT_CHAR = '.';

        // attribute parsing constant
        private const ushort PARAMETER = 0x0000;
        /// <summary>
        /// READONLY, READWRITE, HIDE and REFERENCE are tested against FieldAttribute, and
        /// COILREG_PARAM_ADDRESS against Address. ParserDdfXml reads both values from hexadecimal
        /// text.
        /// </summary>
        private const ushort READONLY = 0x0001;
        private const ushort READWRITE = 0x0002;
        private const ushort HIDE = 0x0004;
        private const ushort REFERENCE = 0x0008;
        private const ushort ASSOCIATE = 0x0010;
        private const ushort EXTEND = 0x0020;
        private const ushort NOTPARAMETER = 0x0040;
        private const ushort COILREG_PARAM_ADDRESS = 0x0800;

        // reference parameter text constant
        private const string REFPARAMFORMAT_PARAM_ = "Param-";
        /// <summary>
        /// DEFAULT, VALUE, MAX and MIN are searched case-insensitively in the Default, Minimum and
        /// Maximum text of a reference parameter to choose which item of the other parameter is
        /// linked. The "Param-" prefix is put in front of DdfId values to build Id.
        /// </summary>
        private const string REFPARAMFORMAT_DEFAULT = "DEFAULT";		//P00-02.Default
        private const string REFPARAMFORMAT_VALUE = "VALUE";        //P00-02.Value
        private const string REFPARAMFORMAT_MAX = "MAX";		//P00-02.Max
        private const string REFPARAMFORMAT_MIN = "MIN";		//P00-02.Min

        // float point number attribute constant
        internal const ushort DIGIT_DECIMAL_POINT1 = 0x0100;
        /// <summary>
        /// The two decimal-point bits of Attribute together form a count from 0 to 3, which
        /// DotNumber reads.
        /// </summary>
        internal const ushort DIGIT_DECIMAL_POINT2 = 0x0200;
        #endregion end ===== Constant definition   =====

        #region ===== Member Property           =====

        // all tc configuration
        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>>> TotalConfiguration
        {
            // The levels are culture name, parameter id, firmware and group, ending in a list
            // whose positions are expected to equal item indexes. The getter returns the live
            // static dictionary, so callers can change the cache directly.
            get { return totalConfiguration; }
        }

        // parameter message
        public string Id
        {
            get;
            internal set;
        }

        /// <summary>
        /// The item index given to ParserDdfXml. GetExistConfiguration compares it with the
        /// requested itemId.
        /// </summary>
        public int Idx
        {
            get;
            internal set;
        }

        public string Unit
        {
            get;
            internal set;
        }

        public string Description
        {
            get;
            internal set;
        }

        /// <summary>
        /// Numeric default. For string and password fields the attribute text is kept in
        /// DefaultValueText instead, and for a reference parameter whose text cannot be parsed this
        /// value is 0.
        /// </summary>
        public double Default
        {
            get;
            internal set;
        }

        /// <summary>
        /// Display text of the default: the ConvertToString form, the raw attribute text for string
        /// and password fields, or a combo key when a combo item matches.
        /// </summary>
        public string DefaultValueText
        {
            get; internal set;
        }

        /// <summary>
        /// When a Minimum attribute exists, this first takes the lowest value of ParameterType, so
        /// "*" keeps that bound. Combo items below it are dropped.
        /// </summary>
        public double Minimum
        {
            get;
            internal set;
        }

        /// <summary>
        /// Becomes "-" for MAC address, combo-family and LinkText fields; otherwise it is the
        /// ConvertToString form of Minimum.
        /// </summary>
        public string MinimumText
        {
            get;
            internal set;
        }

        public double Maximum
        {
            get;
            internal set;
        }

        public string MaximumText
        {
            get;
            internal set;
        }

        /// <summary>
        /// Read from hexadecimal text. AddressText keeps the text exactly as written in the
        /// attribute.
        /// </summary>
        public int Address
        {
            get;
            internal set;
        }

        public string AddressText
        {
            get;
            internal set;
        }

        public string Type
        {
            get;
            internal set;
        }

        /// <summary>
        /// Taken from the Type attribute, or U1 when DdfId contains '.'. It sets the hex digits
        /// kept when parsing and the default Minimum and Maximum.
        /// </summary>
        public ParameterType ParameterType
        {
            get;
            internal set;
        }

        /// <summary>
        /// For TextBoxLongSize fields this is twice the attribute value.
        /// </summary>
        public int Size
        {
            get;
            internal set;
        }

        public FieldType FieldType
        {
            get;
            internal set;
        }

        /// <summary>
        /// ParserDdfXml sets these flags from FieldType in a single else-if chain, so at most one
        /// of them, or IsHexType, is true for any configuration.
        /// </summary>
        public bool IsFieldTypeString
        {
            get; internal set;
        }

        public bool IsFieldTypePassword
        {
            get; internal set;
        }

        public bool IsFieldTypeComboBox
        {
            get; internal set;
        }

        public bool IsFieldTypeIPAddress
        {
            get; internal set;
        }

        public bool IsFieldTypeRegisterComboBox
        {
            get; internal set;
        }

        public bool IsFieldTypeRegisterStateComboBox
        {
            get; internal set;
        }

        /// <summary>
        /// Set only for HexNumberInput fields. It switches ConvertToString and
        /// ConvertBufferValueToString to "0x" output.
        /// </summary>
        public bool IsHexType
        {
            get;
            internal set;
        }

        public string HlpLinkFileName
        {
            get;
            internal set;
        }

        public int HlpLinkFilePage
        {
            get;
            internal set;
        }

        /// <summary>
        /// Bit flags read from hexadecimal text. They are read before Default so that
        /// IsReferenceParameter is already known when the Default text is handled.
        /// </summary>
        public short FieldAttribute
        {
            get;
            internal set;
        }

        /// <summary>
        /// Only the decimal-point bits of this value are used here, through DotNumber.
        /// </summary>
        public short Attribute
        {
            get;
            internal set;
        }

        public bool IsHiddenParameter
        {
            get
            {
                // Hide parameter
                if (FieldType == FieldType.Hidden || (FieldAttribute & HIDE) != 0)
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
                // Read only parameter
                if ((FieldAttribute & READONLY) != 0 || FieldAttribute == READWRITE)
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
                // Only U8, U16 and U32 count as unsigned; U1, the signed types and the floating
                // types return false.
                if (ParameterType == ParameterType.U8
                    || ParameterType == ParameterType.U16
                    || ParameterType == ParameterType.U32)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public int DotNumber
        {
            get
            {
                // 0x0100 alone gives 1, 0x0200 alone gives 2, and both bits give 3. For example,
                // Attribute 0x0300 yields 3 and Attribute 0 yields 0.
                if ((Attribute & DIGIT_DECIMAL_POINT1) != 0
                    && (Attribute & DIGIT_DECIMAL_POINT2) != 0)
                {
                    return 3;
                }
                else if ((Attribute & DIGIT_DECIMAL_POINT1) != 0
                    && (Attribute & DIGIT_DECIMAL_POINT2) == 0)
                {
                    return 1;
                }
                else if ((Attribute & DIGIT_DECIMAL_POINT1) == 0
                    && (Attribute & DIGIT_DECIMAL_POINT2) != 0)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsReferenceParameter
        {
            get
            {
                // Reference parameter
                if ((FieldAttribute & REFERENCE) != 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsCoilRegParameter
        {
            get
            {
                // coil register parameter
                if ((Address & COILREG_PARAM_ADDRESS) != 0)
                {
                    return true;
                }

                return false;
            }
        }

        public Dictionary<string, object> ComboboxItem
        {
            get { return comboboxItem; }
        }

        /// <summary>
        /// Maps key text to a boxed double value, in the order the items appear in the document.
        /// UpdateComboBoxItem can replace the whole dictionary, and ParseComboBoxValue casts each
        /// value back to double.
        /// </summary>
        private Dictionary<string, object> comboboxItem = new Dictionary<string, object>();

        public string CheckboxName
        {
            get; internal set;
        }

        public ObservableCollection<IAssociationGroup> AssociationGroupsList
        {
            get { return associationGroupsList; }
        }

        /// <summary>
        /// Filled from AssociationGroup elements, each with its own list of AssociationItem
        /// entries.
        /// </summary>
        private ObservableCollection<IAssociationGroup> associationGroupsList = new ObservableCollection<IAssociationGroup>();

        public ObservableCollection<IReferenceParameterInfo> ReferenceParameterList
        {
            get
            {
                return referenceParameterList;
            }
        }

        /// <summary>
        /// Each entry links one item of this parameter (Default, Min or Max) to an item of another
        /// parameter named by its id.
        /// </summary>
        private ObservableCollection<IReferenceParameterInfo> referenceParameterList = new ObservableCollection<IReferenceParameterInfo>();

        #endregion end ===== Member Property       =====

        #region ===== Constructor                =====
        /// <summary>
        /// Objects are created only by ParserDdfXml, which fills them through the internal setters.
        /// </summary>
        internal TcConfiguration()
        {
        }
        #endregion end ===== Constructor            =====

        #region ===== Member Function           =====

        // Convert value into string
        // Ex. 1 -> "1" OR "0x01"
        public string ConvertToString(double value)
        {
            // Non-hex output uses default double formatting in the current culture. For example,
            // 1.5 prints as "1,5" under a culture that uses a decimal comma.
            string convertedString = value.ToString();

            if (IsHexType)
            {
                // Rounds half to even, then keeps the low 32 bits. For example, 4294967295 becomes
                // -1 and prints as "FFFFFFFF". The "X4" format always gives at least four digits.
                convertedString = unchecked((int)(long)Math.Round(value)).ToString("X4");

                if (ParameterType == ParameterType.U16)
                {
                    // The i terms cancel out, so each padding loop runs while the text is shorter
                    // than the target width, adding a leading zero each time.
                    for (int i = 0; i < (4 - convertedString.Length) + i; i++)
                    {
                        convertedString = "0" + convertedString;
                    }
                }
                else if (ParameterType == ParameterType.U32)
                {
                    // U32 values are padded to eight digits. For example, 255 gives "00FF", then
                    // "000000FF", and finally "0x000000FF".
                    for (int i = 0; i < (8 - convertedString.Length) + i; i++)
                    {
                        convertedString = "0" + convertedString;
                    }
                }

                // Types other than U32 keep the "X4" width, so 10 as U8 gives "0x000A".
                convertedString = "0x" + convertedString;
            }

            return convertedString;
        }

        // Convert valueString into value
        // Ex.  "1" -> 1
        public double ParseStringValue(string valueString)
        {
            // Stays 0 when decimal text cannot be parsed, or when hex text meets a ParameterType
            // that has no case below.
            double floatValue = 0.0;

            // Check number format of input string
            if (valueString.ToUpper().IndexOf('X') < 0)
            {
                // String is decimal format
                double dec;
                if (double.TryParse(valueString, NumberStyles.Number, CultureInfo.CurrentCulture, out dec))
                {
                    floatValue = dec;
                }
            }
            else
            {
                try
                {
                    // String is hexadecimal format
                    string strHexDecimal = valueString.Substring(2, valueString.Length - 2);

                    // Each integer type keeps only its rightmost digits: 1 for U1, 2 for U8, 4 for
                    // the 16-bit types and 8 for the 32-bit types. For example, "0x1234" as U8
                    // reads "34", which is 52, and "0xFFFE" as S16 gives -2.
                    switch (ParameterType)
                    {
                        case ParameterType.U1:
                            {
                                floatValue = byte.Parse(strHexDecimal.Substring(strHexDecimal.Length - 1, 1), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }

                        case ParameterType.U8:
                            {
                                floatValue = byte.Parse(strHexDecimal.Substring(strHexDecimal.Length - 2, 2), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }

                        case ParameterType.S16:
                            {
                                floatValue = short.Parse(strHexDecimal.Substring(strHexDecimal.Length - 4, 4), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }

                        case ParameterType.U16:
                            {
                                floatValue = ushort.Parse(strHexDecimal.Substring(strHexDecimal.Length - 4, 4), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }

                        case ParameterType.S32:
                            {
                                floatValue = int.Parse(strHexDecimal.Substring(strHexDecimal.Length - 8, 8), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }
                        case ParameterType.U32:
                            {
                                floatValue = uint.Parse(strHexDecimal.Substring(strHexDecimal.Length - 8, 8), System.Globalization.NumberStyles.
                                HexNumber);
                                break;
                            }
                        case ParameterType.Fl32:
                            {
                                // The digits are taken as the IEEE bit pattern, most significant
                                // byte first. For example, "0x3F800000" gives 1.0.
                                floatValue = ConvertHexStringToFloat(strHexDecimal);
                                break;
                            }
                        case ParameterType.Fl64:
                            {
                                floatValue = ConvertHexStringToDouble(strHexDecimal);
                                break;
                            }
                    }
                }
                catch (Exception)
                {
                    // Reached when the digit string is too short for Substring or any parse
                    // throws. The whole text after the prefix is then read as a long, so "0xF" as
                    // U16 gives 15. If this parse also fails, FormatException reaches the caller.
                    floatValue = long.Parse(valueString.Substring(2, valueString.Length - 2), System.Globalization.NumberStyles.
                    HexNumber);
                }
            }

            return floatValue;
        }

        // Description files write decimal values with a point, whatever the user's culture.
        private double ParseDescriptionFileValue(string valueString)
        {
            double dec;
            // Decimal text that cannot be parsed gives 0 instead of an exception. Hex text goes to
            // ParseStringValue, whose long fallback can throw FormatException.
            if (valueString.ToUpper().IndexOf('X') < 0)
            {
                return double.TryParse(valueString, NumberStyles.Number, CultureInfo.InvariantCulture, out dec) ? dec : 0.0;
            }

            return ParseStringValue(valueString);
        }

        public double ConvertToDouble(long value)
        {
            // Longs larger than 2^53 lose their lowest digits in this conversion.
            return Convert.ToDouble(value);
        }

        // Convert value into buffer string
        // Ex. 1 -> "1" OR "0x0001"
        public string ConvertBufferValueToString(double value)
        {
            string strValue = string.Empty;

            if (IsHexType)
            {
                // Uses "X" without a width and then pads to four digits. For example, 10 gives
                // "A", then "000A", then "0x000A". A value such as 0x12345 keeps all five digits.
                strValue = unchecked((int)(long)Math.Round(value)).ToString("X");
                for (int i = 0; i < (4 - strValue.Length) + i; i++)
                {
                    strValue = "0" + strValue;
                }

                strValue = "0x" + strValue;
            }
            else
            {
                // IsHexType is false in this branch, so the format is empty and 3 prints as "3".
                strValue = value.ToString(IsHexType ? "X" : "");
            }

            return strValue;
        }

        public double ParseComboBoxValue(string valueString)
        {
            double floatValue = 0.0;

            // Returns 0 for field types outside the Combobox family and register state combos,
            // including register (non-state) combos, and for keys that are not present.
            if (IsFieldTypeComboBox || IsFieldTypeRegisterStateComboBox)
            {
                if (ComboboxItem.ContainsKey(valueString))
                {
                    // The unboxing requires the stored object to be a double; ParserDdfXml stores
                    // doubles.
                    floatValue = (double)ComboboxItem[valueString];
                }
            }

            return floatValue;
        }

        public string ConvertComboBoxValueToString(object value)
        {
            string key = string.Empty;

            if (IsFieldTypeComboBox || IsFieldTypeRegisterStateComboBox)
            {
                // ContainsValue compares with Equals, so a boxed double holding the same number
                // matches but a boxed int does not. The first entry whose string form matches then
                // supplies the key. The result is empty when nothing matches.
                if (ComboboxItem.ContainsValue(value))
                {
                    key = ComboboxItem.FirstOrDefault(x => x.Value.ToString() == value.ToString()).Key;
                }
            }

            return key;
        }

        public static TcConfiguration GetExistConfiguration(string language, string id, string firmware, TcParameterGroup group, int itemId)
        {
            TcConfiguration tcConfiguration = null;
            // All four dictionary levels must exist, otherwise the result is null.
            if (totalConfiguration.ContainsKey(language) && totalConfiguration[language].ContainsKey(id) && totalConfiguration[language][id].ContainsKey(firmware)
                && totalConfiguration[language][id][firmware].ContainsKey(group))
            {
                // Checks only that some entry's Idx equals itemId, then returns the entry at list
                // position itemId. This relies on SetExistConfiguration inserting each item at its
                // own index.
                foreach (var config in totalConfiguration[language][id][firmware][group])
                {
                    if (config.Idx == itemId)
                    {
                        tcConfiguration = totalConfiguration[language][id][firmware][group][itemId];
                    }
                }
            }

            return tcConfiguration;
        }

        /// <summary>
        /// Uses only the static cache and its arguments, so it works the same whichever instance it
        /// is called on.
        /// </summary>
        public void SetExistConfiguration(string language, string id, string firmware, TcParameterGroup group, int itemId, TcConfiguration configuration)
        {
            // All four containers are built up front, but each is attached only from the first
            // missing level down; the others are discarded.
            List<TcConfiguration> tcConfigurationList = new List<TcConfiguration> { };
            Dictionary<TcParameterGroup, List<TcConfiguration>> firmwareDictionary = new Dictionary<TcParameterGroup, List<TcConfiguration>>();
            Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>> idDictionary = new Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>> { };
            Dictionary<string, Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>> languageDictionary = new Dictionary<string, Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>> { };

            if (!totalConfiguration.ContainsKey(language))
            {
                // List.Insert requires itemId to be no greater than the current count, so a new
                // list accepts only itemId 0; any larger index throws ArgumentOutOfRangeException.
                // Items must therefore be added in the order 0, 1, 2 and so on for positions to
                // match Idx.
                tcConfigurationList.Insert(itemId, configuration);
                firmwareDictionary.Add(group, tcConfigurationList);
                idDictionary.Add(firmware, firmwareDictionary);
                languageDictionary.Add(id, idDictionary);
                totalConfiguration.Add(language, languageDictionary);
            }
            else
            {
                if (!totalConfiguration[language].ContainsKey(id))
                {
                    tcConfigurationList.Insert(itemId, configuration);
                    firmwareDictionary.Add(group, tcConfigurationList);
                    idDictionary.Add(firmware, firmwareDictionary);
                    totalConfiguration[language].Add(id, idDictionary);
                }
                else
                {
                    if (!totalConfiguration[language][id].ContainsKey(firmware))
                    {
                        tcConfigurationList.Insert(itemId, configuration);
                        firmwareDictionary.Add(group, tcConfigurationList);
                        totalConfiguration[language][id].Add(firmware, firmwareDictionary);
                    }
                    else
                    {
                        if (!totalConfiguration[language][id][firmware].ContainsKey(group))
                        {
                            tcConfigurationList.Insert(itemId, configuration);
                            totalConfiguration[language][id][firmware].Add(group, tcConfigurationList);
                        }
                        else
                        {
                            // Inserting into an existing list shifts every later entry up by one.
                            // For example, inserting at position 1 again moves the old item 1 to
                            // position 2.
                            totalConfiguration[language][id][firmware][group].Insert(itemId, configuration);
                        }
                    }
                }
            }
        }

        public static TcConfiguration ParserDdfXml(XElement source, string id, string firmware, TcParameterGroup tcParameterGroup, int itemId)
        {
            // The cache key includes the current UI culture name, so after a language change the
            // next call parses again and stores a separate object. A cache hit returns the shared
            // object and ignores source.
            TcConfiguration configuration = GetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, tcParameterGroup, itemId);
            if (configuration == null)
            {
                configuration = new TcConfiguration();
                // A null source still produces an empty configuration with no Id, and that
                // configuration is cached too.
                if (source != null)
                {
                    XAttribute urlAttribute;

                    urlAttribute = source.Attribute("Description");
                    if (urlAttribute != null)
                    {
                        configuration.Description = urlAttribute.Value;
                    }

                    urlAttribute = source.Attribute("Unit");
                    if (urlAttribute != null)
                    {
                        configuration.Unit = urlAttribute.Value;
                    }

                    urlAttribute = source.Attribute(DDF_ID);
                    // The DdfId attribute is kept separately because urlAttribute is reused, and
                    // the Type step below needs it.
                    XAttribute ddfIdAttribute = urlAttribute;
                    if (urlAttribute != null)
                    {
                        configuration.Id = REFPARAMFORMAT_PARAM_ + urlAttribute.Value;
                        configuration.Idx = itemId;
                    }
                    else
                    {
                        // Without a DdfId, the Id is built from the group id and the index, so
                        // itemId 7 ends in "-007".
                        configuration.Id = tcParameterGroup.Id + PARAM_SPLIT_CHAR + itemId.ToString("D3");
                        configuration.Idx = itemId;
                    }

                    urlAttribute = source.Attribute("FieldType");
                    if (urlAttribute != null)
                    {
                        // Enum.Parse matches names case-sensitively and throws ArgumentException
                        // for an unknown name.
                        configuration.FieldType = (FieldType)Enum.Parse(typeof(FieldType), urlAttribute.Value);

                        if (configuration.FieldType == FieldType.TextBox ||
                            configuration.FieldType == FieldType.Monitor ||
                            configuration.FieldType == FieldType.AlarmRecordMonitor ||
                            configuration.FieldType == FieldType.TextBoxLongSize ||
                            configuration.FieldType == FieldType.SbaRegisterBitMask)
                        {
                            configuration.IsFieldTypeString = true;
                        }
                        else if (configuration.FieldType == FieldType.PasswordBox ||
                            configuration.FieldType == FieldType.PasswordTextBox ||
                            configuration.FieldType == FieldType.PasswordTextBoxLongSize)
                        {
                            configuration.IsFieldTypePassword = true;
                        }
                        else if (configuration.FieldType == FieldType.Combobox
                            || configuration.FieldType == FieldType.Icon
                            || configuration.FieldType == FieldType.LinkComboBox
                            || configuration.FieldType == FieldType.LinkText)
                        {
                            configuration.IsFieldTypeComboBox = true;
                        }
                        else if (configuration.FieldType == FieldType.IPAddress)
                        {
                            configuration.IsFieldTypeIPAddress = true;
                        }
                        else if (configuration.FieldType == FieldType.RegisterItemEnumCombobox
                            || configuration.FieldType == FieldType.RegisterBitEnumCombobox   
                            || configuration.FieldType == FieldType.RegisterEnumCombobox 
                            || configuration.FieldType == FieldType.SbaSymbolEditor
                            || configuration.FieldType == FieldType.FunctionCodeCombobox)
                        {
                            configuration.IsFieldTypeRegisterComboBox = true;
                        }
                        else if(configuration.FieldType == FieldType.RegisterItemEnumStateCombobox
                            || configuration.FieldType == FieldType.RegisterBitEnumStateCombobox)
                        {
                            configuration.IsFieldTypeRegisterStateComboBox = true;
                        }
                        else if(configuration.FieldType == FieldType.HexNumberInput)
                        {
                            configuration.IsHexType = true;
                        }
                    }

                    urlAttribute = source.Attribute("Size");
                    if (urlAttribute != null)
                    {
                        // Read before Maximum, because TextBoxLongSize derives its Maximum from
                        // it. For TextBoxLongSize, "20" is stored as 40.
                        configuration.Size = Convert.ToInt32(urlAttribute.Value);

                        if (configuration.FieldType == FieldType.TextBoxLongSize)
                            configuration.Size = configuration.Size * 2;
                    }

                    urlAttribute = source.Attribute("Type");
                    if (urlAttribute != null)
                    {
                        // Runs only when a Type attribute exists. A '.' in the DdfId means a
                        // single bit, so the Type text is ignored in that case.
                        if (ddfIdAttribute != null && ddfIdAttribute.Value.Contains(BITPARAM_SPLIT_CHAR))
                        {
                            configuration.ParameterType = ParameterType.U1;
                        }
                        else
                        {
                            // Text not listed below leaves ParameterType unchanged.
                            switch (urlAttribute.Value.ToLower())
                            {
                                case "u8":
                                    {
                                        configuration.ParameterType = ParameterType.U8;
                                        break;
                                    }
                                case "s16":
                                    {
                                        configuration.ParameterType = ParameterType.S16;
                                        break;
                                    }
                                case "u16":
                                    {
                                        configuration.ParameterType = ParameterType.U16;
                                        break;
                                    }
                                case "s32":
                                    {
                                        configuration.ParameterType = ParameterType.S32;
                                        break;
                                    }
                                case "u32":
                                    {
                                        configuration.ParameterType = ParameterType.U32;
                                        break;
                                    }
                                case "fl32":
                                    {
                                        configuration.ParameterType = ParameterType.Fl32;
                                        break;
                                    }
                                case "fl64":
                                    {
                                        configuration.ParameterType = ParameterType.Fl64;
                                        break;
                                    }
                            }
                        }
                    }

                    urlAttribute = source.Attribute("Attribute");
                    if (urlAttribute != null)
                    {
                        // Read as hexadecimal. For example, "0200" gives 0x0200, so DotNumber is
                        // 2. Empty text gives 0.
                        configuration.Attribute = string.IsNullOrEmpty(urlAttribute.Value) ? (short)0 : Convert.ToInt16(urlAttribute.Value, 16);
                    }

                    urlAttribute = source.Attribute("Address");
                    if (urlAttribute != null)
                    {
                        // Read as hexadecimal. For example, "0812" gives 2066, which marks a coil
                        // register parameter.
                        configuration.Address = string.IsNullOrEmpty(urlAttribute.Value) ? 0 : Convert.ToInt32(urlAttribute.Value, 16);
                        configuration.AddressText = urlAttribute.Value;
                    }

                    urlAttribute = source.Attribute("HlpLinkFileName");
                    if (urlAttribute != null)
                    {
                        configuration.HlpLinkFileName = urlAttribute.Value;
                    }

                    urlAttribute = source.Attribute("HlpLinkFilePage");
                    if (urlAttribute != null)
                    {
                        // Unlike the neighbouring attributes, the page number is read in base 10.
                        configuration.HlpLinkFilePage = string.IsNullOrEmpty(urlAttribute.Value) ? 0 : Convert.ToInt32(urlAttribute.Value, 10);
                    }

                    urlAttribute = source.Attribute("FieldAttribute");
                    if (urlAttribute != null)
                    {
                        // Must be read before Default, Minimum and Maximum, because
                        // IsReferenceParameter depends on it.
                        configuration.FieldAttribute = string.IsNullOrEmpty(urlAttribute.Value) ? (short)0 : Convert.ToInt16(urlAttribute.Value, 16);
                    }


                    // A new info object is created for each of Default, Minimum and Maximum, so
                    // list entries never share fields.
                    ReferenceParameterInfo referenceParameterInfo = new ReferenceParameterInfo();
                    urlAttribute = source.Attribute("Default");
                    if (urlAttribute != null)
                    {
                        try
                        {
                            // "P00-02.Min" has no 'x', so it parses as decimal and gives 0.
                            // "P00-02.Max" contains an 'x' and goes down the hex path, where a
                            // FormatException is caught only for reference parameters; for other
                            // parameters it propagates.
                            configuration.Default = configuration.ParseDescriptionFileValue(urlAttribute.Value);
                        }
                        catch (FormatException) when (configuration.IsReferenceParameter)
                        {
                            configuration.Default = 0;
                        }
                        // Kept as the display text for reference parameters. The non-reference
                        // branch and the combo step below may replace it.
                        configuration.DefaultValueText = configuration.ConvertToString(configuration.Default);

                        #region Reference Parameter
                        // For a reference parameter, the text names another parameter's item, as
                        // in "P00-02.Max". The numeric Default then stays whatever
                        // ParseStringValue made of that text, or 0 if it cannot be read as a number.
                        if (configuration.IsReferenceParameter)
                        {
                            // Like the MAX, MIN and DEFAULT tests, this VALUE test ignores case.
                            // The checks run in the order VALUE, MAX, MIN, DEFAULT, so only
                            // the first keyword found produces a reference.
                            if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_VALUE))
                            {
                                // Both '.' and '-' must be present. For example, "P00-02.Value"
                                // links this Default to the CurrentValue of "P00-02", while plain
                                // "Value" adds nothing.
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.CurrentValue;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MAX))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    // "P00-02.Max" links this parameter's Default to the Max of
                                    // "P00-02".
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MIN))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_DEFAULT))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                        }
                        else
                        {
                            // String and password fields keep the attribute text as written, while
                            // Default keeps the number parsed above.
                            if (configuration.IsFieldTypeString || configuration.IsFieldTypePassword)
                            {
                                configuration.DefaultValueText = urlAttribute.Value;
                            }
                            else
                            {
                                // Parses the same text a second time, again with invariant-culture
                                // decimals.
                                configuration.Default = configuration.ParseDescriptionFileValue(urlAttribute.Value);
                                configuration.DefaultValueText = configuration.ConvertToString(configuration.Default);
                            }
                        }
                        #endregion
                    }

                    referenceParameterInfo = new ReferenceParameterInfo();
                    urlAttribute = source.Attribute("Minimum");
                    if (urlAttribute != null)
                    {
                        // Starts from the full range of the type. U1 and types without a case keep
                        // the earlier Minimum, which is 0 on a new object.
                        switch (configuration.ParameterType)
                        {
                            case ParameterType.U8:
                                {
                                    configuration.Minimum = 0;
                                    break;
                                }

                            case ParameterType.S16:
                                {
                                    configuration.Minimum = -32768;
                                    break;
                                }

                            case ParameterType.U16:
                                {
                                    configuration.Minimum = 0;
                                    break;
                                }

                            case ParameterType.S32:
                                {
                                    configuration.Minimum = -2147483648;
                                    break;
                                }

                            case ParameterType.U32:
                                {
                                    configuration.Minimum = 0;
                                    break;
                                }
                            case ParameterType.Fl32:
                                {
                                    configuration.Minimum = float.MinValue;
                                    break;
                                }
                            case ParameterType.Fl64:
                                {
                                    configuration.Minimum = double.MinValue;
                                    break;
                                }
                        }
                        // This text stays unless replaced below. For example, S16 with "*" shows
                        // "-32768".
                        configuration.MinimumText = configuration.ConvertToString(configuration.Minimum);

                        #region Reference Parameter
                        if (configuration.IsReferenceParameter)
                        {
                            if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_VALUE))
                            {
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    // These entries link this parameter's Min rather than its
                                    // Default, following the same keyword rules as the Default
                                    // block.
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.CurrentValue;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MAX))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MIN))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_DEFAULT))
                            {
                                if (urlAttribute.Value.Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                        }
                        else
                        {
                            // MAC address fields show "-" but keep the numeric type bound.
                            if (configuration.FieldType == FieldType.MACAddress)
                            {
                                configuration.MinimumText = "-";
                            }
                            else if (configuration.FieldType == FieldType.TextBoxLongSize)
                            {
                                // TextBoxLongSize fields always get a minimum of 0, whatever the
                                // attribute says.
                                configuration.Minimum = 0;
                                configuration.MinimumText = "0";
                            }
                            else if (urlAttribute.Value != "*")
                            {
                                // Any text other than "*" replaces the type bound. For example,
                                // S16 with "-100" gives -100 and "-100".
                                configuration.Minimum = configuration.ParseDescriptionFileValue(urlAttribute.Value);
                                configuration.MinimumText = configuration.ConvertToString(configuration.Minimum);
                            }
                        }
                        #endregion
                    }

                    referenceParameterInfo = new ReferenceParameterInfo();
                    urlAttribute = source.Attribute("Maximum");
                    if (urlAttribute != null)
                    {
                        // Starts from the top of the type's range. For example, U32 gives
                        // 4294967295, which a hex field shows as "0xFFFFFFFF".
                        switch (configuration.ParameterType)
                        {
                            case ParameterType.U8:
                                {
                                    configuration.Maximum = 255;
                                    break;
                                }

                            case ParameterType.S16:
                                {
                                    configuration.Maximum = 32767;
                                    break;
                                }

                            case ParameterType.U16:
                                {
                                    configuration.Maximum = 65535;
                                    break;
                                }

                            case ParameterType.S32:
                                {
                                    configuration.Maximum = 2147483647;
                                    break;
                                }

                            case ParameterType.U32:
                                {
                                    configuration.Maximum = 4294967295;
                                    break;
                                }
                            case ParameterType.Fl32:
                                {
                                    configuration.Maximum = float.MaxValue;
                                    break;
                                }
                            case ParameterType.Fl64:
                                {
                                    configuration.Maximum = double.MaxValue;
                                    break;
                                }
                        }
                        configuration.MaximumText = configuration.ConvertToString(configuration.Maximum);

                        #region Reference Parameter
                        if (configuration.IsReferenceParameter)
                        {
                            if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_VALUE))
                            {
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    // These entries link this parameter's Max, following the same
                                    // keyword rules as the blocks above.
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.CurrentValue;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MAX))
                            {
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_MIN))
                            {
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Min;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                            else if (urlAttribute.Value.ToUpper().Contains(REFPARAMFORMAT_DEFAULT))
                            {
                                if (urlAttribute.Value.ToUpper().Contains(BITPARAM_SPLIT_CHAR) && urlAttribute.Value.Contains(PARAM_SPLIT_CHAR))
                                {
                                    referenceParameterInfo.BeReferencedParamId = urlAttribute.Value.Split(BITPARAM_SPLIT_CHAR)?.FirstOrDefault();
                                    referenceParameterInfo.ReferenceValueItem = DranoVel.Product.Function.Parameter.ValueItem.Max;
                                    referenceParameterInfo.BeReferencedValueItem = DranoVel.Product.Function.Parameter.ValueItem.Default;
                                    configuration.referenceParameterList.Add(referenceParameterInfo);
                                }
                            }
                        }
                        else
                        {
                            if (configuration.FieldType == FieldType.MACAddress)
                            {
                                configuration.MaximumText = "-";
                            }
                            else if (urlAttribute.Value != "*")
                            {
                                configuration.Maximum = configuration.ParseDescriptionFileValue(urlAttribute.Value);

                                if (configuration.FieldType == FieldType.TextBoxLongSize)
                                    configuration.Maximum = configuration.Size / 2;

                                configuration.MaximumText = configuration.ConvertToString(configuration.Maximum);
                            }
                        }
                        #endregion
                    }

                    urlAttribute = source.Attribute("CheckboxName");
                    if (urlAttribute != null)
                    {
                        configuration.CheckboxName = urlAttribute.Value;
                    }

                    // Descendants finds ComboboxItem elements at any depth below source.
                    var descendants = source?.Descendants("ComboboxItem");
                    if (descendants != null)
                    {
                        // Only the combo families collect items, so other field types ignore any
                        // ComboboxItem elements.
                        if (configuration.IsFieldTypeComboBox || configuration.IsFieldTypeRegisterComboBox || configuration.IsFieldTypeRegisterStateComboBox)
                        {
                            bool isMatchedItem = false;
                            foreach (XElement comboboxItem in descendants)
                            {
                                string key = comboboxItem.Attribute("Key")?.Value;
                                double value = configuration.ParseDescriptionFileValue(comboboxItem.Attribute("Value")?.Value);

                                // Uses the Minimum and Maximum parsed above. With a range of 0 to
                                // 2, an item of value 3 is skipped. When neither attribute is
                                // present both bounds are 0, so only items of value 0 are kept.
                                if (value < configuration.Minimum || value > configuration.Maximum)
                                {
                                    continue;
                                }

                                if (key != null)
                                {
                                    // Dictionary.Add throws ArgumentException if the same key
                                    // appears twice.
                                    configuration.comboboxItem.Add(key, value);

                                    // The first item whose value equals Default supplies
                                    // DefaultValueText. Register combos record the match but keep
                                    // their numeric text.
                                    if (!isMatchedItem && value == configuration.Default)
                                    {
                                        if (!configuration.IsFieldTypeRegisterComboBox)
                                        {
                                            configuration.DefaultValueText = key;
                                        }
                                        isMatchedItem = true;
                                    }
                                }
                            }
                            if (!isMatchedItem && configuration.comboboxItem.Count > 0)
                            {
                                // When no item matched, the first key the dictionary enumerates
                                // becomes the default text.
                                string firstKey = configuration.comboboxItem.Keys.First();
                                if (!configuration.IsFieldTypeRegisterComboBox)
                                {
                                    configuration.DefaultValueText = firstKey;
                                }
                            }
                            // Combo fields show no range.
                            configuration.MinimumText = "-";
                            configuration.MaximumText = "-";
                        }
                    }

                    // Runs after the combo step and always uses the first key, even when another
                    // key matched Default.
                    if (configuration.FieldType == FieldType.LinkText)
                    {
                        configuration.MinimumText = "-";
                        configuration.MaximumText = "-";
                        if (configuration.comboboxItem.Count > 0)
                        {
                            string firstKey = configuration.comboboxItem.Keys.First();
                            configuration.DefaultValueText = firstKey;
                        }
                    }

                    // Groups and their items are found at any depth, so nested groups are also
                    // collected.
                    var associationGroupsListDescendants = source?.Descendants("AssociationGroup");
                    if (associationGroupsListDescendants != null)
                    {
                        foreach (XElement associationGroup in associationGroupsListDescendants)
                        {
                            AssociationGroup associationGroupItem = new AssociationGroup();
                            associationGroupItem.SrcParamNo = associationGroup.Attribute("SrcParamNo")?.Value;
                            associationGroupItem.SrcBitNo = associationGroup.Attribute("SrcBitNo")?.Value;
                            associationGroupItem.SrcValueText1 = associationGroup.Attribute("SrcValueText1")?.Value;
                            associationGroupItem.SrcValueText2 = associationGroup.Attribute("SrcValueText2")?.Value;
                            associationGroupItem.DstValueText = associationGroup.Attribute("DstValueText")?.Value;
                            // A missing Control or Condition attribute makes int.Parse throw
                            // ArgumentNullException. Any integer is cast to the enum without range
                            // checks.
                            associationGroupItem.Control = (AssociationControl)int.Parse(associationGroup.Attribute("Control")?.Value);
                            associationGroupItem.Condition = (AssociationCondition)int.Parse(associationGroup.Attribute("Condition")?.Value);

                            var associationItemsListDescendants = associationGroup?.Descendants("AssociationItem");
                            if (associationItemsListDescendants != null)
                            {
                                // A list is created for every group, even one with no items.
                                associationGroupItem.AssociationItemsList = new List<IAssociationItem>();
                                foreach (XElement associationItem in associationItemsListDescendants)
                                {
                                    AssociationItem associationItemItem = new AssociationItem();
                                    associationItemItem.DstBitNo = associationItem.Attribute("DstBitNo")?.Value;
                                    associationItemItem.DstParamNo = associationItem.Attribute("DstParamNo")?.Value;
                                    associationItemItem.DstGroupNo = associationItem.Attribute("DstGroupNo")?.Value;
                                    associationGroupItem.AssociationItemsList.Add(associationItemItem);
                                }
                            }

                            configuration.associationGroupsList.Add(associationGroupItem);
                        }
                    }
                }

                // Only newly built objects are stored here, so SetExistConfiguration's ordering
                // rule applies to each miss.
                configuration.SetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, tcParameterGroup, itemId, configuration);
            }
            return configuration;
        }

        public static void UpdateComboBoxItem(TcConfiguration configuration, Dictionary<string, object> newComboboxItem)
        {
            // The caller's dictionary becomes the stored one without a copy. Because
            // configurations are cached and shared, every holder of this object sees the change.
            configuration.comboboxItem = newComboboxItem;
        }

        private float ConvertHexStringToFloat(string inHexString)
        {
            string hexString = inHexString;

            // Each pair of hex digits becomes one byte, most significant first. An odd length
            // makes Substring throw.
            byte[] hex = Enumerable.Range(0, hexString.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                             .ToArray();
            // Reversed so that BitConverter, which uses the machine's byte order, reads the
            // pattern correctly on a little-endian machine. For example, "3F800000" gives 1.0f.
            Array.Reverse(hex);
            return BitConverter.ToSingle(hex, 0);
        }

        private string ReverseFloatBackToHexString(float hexFloat)
        {
            byte[] floatVals = BitConverter.GetBytes(hexFloat);
            Array.Reverse(floatVals);
            // The inverse of ConvertHexStringToFloat: 1.0f gives "0x3F800000".
            return "0x" + BitConverter.ToString(floatVals).Replace("-", "");
        }

        private double ConvertHexStringToDouble(string inHexString)
        {
            string hexString = inHexString;

            byte[] hex = Enumerable.Range(0, hexString.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                             .ToArray();
            // Same byte handling for eight bytes. For example, "3FF0000000000000" gives 1.0.
            Array.Reverse(hex);
            return BitConverter.ToDouble(hex, 0);
        }

        private string ReverseDoubleBackToHexString(double hexDouble)
        {
            byte[] floatVals = BitConverter.GetBytes(hexDouble);
            Array.Reverse(floatVals);
            // The inverse of ConvertHexStringToDouble: 1.0 gives "0x3FF0000000000000".
            return "0x" + BitConverter.ToString(floatVals).Replace("-", "");
        }
        #endregion end ===== Member Function       =====

        #region ===== IDisposable Support        =====

        /// <summary>
        /// A call on a TcConfiguration-typed reference reaches this empty method. Only calls
        /// through the IDisposable interface reach Dispose(bool).
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Records only the disposed state and releases nothing; a second call changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion end ===== IDisposable Support    =====

        #region ===== Member Variables          =====
        private bool disposedValue = false;
        /// <summary>
        /// Static, so one cache is shared by all instances and lasts as long as the type is loaded.
        /// Being static, it is not part of a serialized instance.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>>> totalConfiguration = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>>>();

        #endregion end ===== Member Variables      =====
    }
}
