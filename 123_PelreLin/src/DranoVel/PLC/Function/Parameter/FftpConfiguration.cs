/*
 * Builds parameter settings from one element of a device description XML and keeps each built
 * configuration in a static, four-level cache keyed by UI culture name, device id, firmware and
 * parameter group. ParserDdfXml first asks GetExistConfiguration for an entry that matches the
 * current culture and the parameter's position in its group. Only on a miss does it read the
 * attributes, in an order where field type, size and value type come before the values that depend
 * on them, and then it stores the result through SetExistConfiguration. Field type parsing sets at
 * most one kind flag, which later steps test; combobox items, for example, are read only when the
 * combobox flag is set. Cached objects are shared, so every caller asking for the same key gets
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Describes one parameter parsed from its XML element; the internal constructor keeps creation
    /// inside this assembly, and ParserDdfXml is the shown place that creates instances.
    /// </summary>
    [Serializable]
    public sealed class FftpConfiguration : PlcConfigurationBase
    {
        /// <summary>
        /// Maps each combobox label to its parsed value and is filled by
        /// ParserDdfComboboxItemNodesXml; labels must be unique because Dictionary.Add throws on a
        /// repeated key.
        /// </summary>
        private Dictionary<string, object> _comboboxItem = new Dictionary<string, object>();
        /// <summary>
        /// Holds the same combobox entries in document order, each with the raw ItemGrpNo text,
        /// which is null when that attribute is absent.
        /// </summary>
        private List<(string, object, string)> _comboboxItemWithGrpNo = new List<(string, object, string)>();
        internal FftpConfiguration() { }

        public override Dictionary<string, object> ComboboxItem => _comboboxItem;
        public override List<(string, object, string)> ComboboxItemWithGrpNo => _comboboxItemWithGrpNo;

        public void Dispose()
        {
        }
        /// <summary>
        /// Returns the cached configuration for this culture, id, firmware, group and index if one
        /// exists, and otherwise parses source and caches the result. The cache is checked before
        /// any attribute is read, so a second call with the same key returns the first object
        /// unchanged even if source differs.
        /// </summary>
        public static FftpConfiguration ParserDdfXml(XElement source, string id, string firmware, FftpParameterGroup fftpParameterGroup, int parameterId)
        {
            var configuration = GetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, fftpParameterGroup, parameterId);

            if (configuration == null)
            {
                configuration = new FftpConfiguration
                {
                    RegisterList = new List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit>()
                };

                configuration.Description = source.Attribute(nameof(Description))?.Value;
                configuration.Unit = source.Attribute(nameof(Unit))?.Value;
                // Id and Idx are set only when the DDF_ID attribute exists; Idx is what
                // GetExistConfiguration matches on, so it holds the parameter's position and not
                // the attribute value.
                var idAttribute = source.Attribute(DDF_ID);

                if (idAttribute != null)
                {
                    // An attribute value of "12" gives the id "Param-12", which FftpParameterGroup
                    // later turns back into the number 12.
                    configuration.Id = $"Param-{idAttribute.Value}";
                    configuration.Idx = parameterId;
                }

                var fieldTypeAttribute = source.Attribute(nameof(FieldType));
                // FieldType must be parsed first, because the Size doubling, the Default branch,
                // the Minimum and Maximum special cases and the combobox step all read it or its
                // flags.
                configuration.ParserDdfFieldTypeXml(fieldTypeAttribute);

                var sizeAttribute = source.Attribute("Size");
                if (sizeAttribute != null)
                {
                    configuration.Size = Convert.ToInt32(sizeAttribute.Value);
                    // MultiValue sizes are doubled, so Size="16" stores 32; ParserDdfMaximumXml
                    // later halves this back to 16 for the maximum.
                    if(configuration.FieldType == FieldType.MultiValue)
                    {
                        configuration.Size *= 2;
                    }
                }

                var typeAttribute = source.Attribute(nameof(ParameterType));
                // ParameterType is set before Minimum and Maximum because their "*" fallback picks
                // the limits of this type.
                configuration.ParserDdfTypeXml(typeAttribute);

                var defaultAttribute = source.Attribute(nameof(Default));
                if (defaultAttribute != null)
                {
                    // String-like and password fields keep the default as raw text. Other kinds
                    // parse it into Default and rebuild the text from the parsed value, so the
                    // shown default follows ConvertToString formatting rather than the XML
                    // spelling.
                    if (configuration.IsFieldTypeString || configuration.IsFieldTypePassword)
                    {
                        configuration.DefaultValueText = defaultAttribute.Value;
                    }
                    else
                    {
                        configuration.Default = configuration.ParseStringValue(defaultAttribute.Value);
                        configuration.DefaultValueText = configuration.ConvertToString(configuration.Default);
                    }
                }

                var minimumAttribute = source.Attribute(nameof(Minimum));
                configuration.ParserDdfMinimumXml(minimumAttribute);

                var maximumAttribute = source.Attribute(nameof(Maximum));
                configuration.ParserDdfMaximumXml(maximumAttribute);

                var addressAttribute = source.Attribute(nameof(Address));
                if (addressAttribute != null)
                {
                    // Address is hexadecimal, so "1A" gives 26, and an empty attribute gives 0;
                    // AddressText keeps the original text.
                    configuration.Address = string.IsNullOrEmpty(addressAttribute.Value) ? 0 : Convert.ToInt32(addressAttribute.Value, 16);
                    configuration.AddressText = addressAttribute.Value;
                }

                var hlpLinkFileName = source.Attribute(nameof(HlpLinkFileName));
                if (hlpLinkFileName != null)
                {
                    configuration.HlpLinkFileName = hlpLinkFileName.Value;
                }

                var hlpLinkFilePage = source.Attribute(nameof(HlpLinkFilePage));
                if (hlpLinkFilePage != null)
                {
                    // Page numbers are decimal, and an empty attribute means 0.
                    configuration.HlpLinkFilePage = string.IsNullOrEmpty(hlpLinkFilePage.Value) ? 0 : Convert.ToInt32(hlpLinkFilePage.Value, 10);
                }

                var fieldAttribute = source.Attribute(nameof(FieldAttribute));
                if(fieldAttribute != null)
                {
                    // Convert.ToInt16 with base 16 reads up to four hex digits as a 16-bit
                    // pattern, so "0010" gives 16 and "FFFF" gives -1; an empty attribute gives 0.
                    configuration.FieldAttribute = string.IsNullOrEmpty(fieldAttribute.Value) ? (short)0 : Convert.ToInt16(fieldAttribute.Value, 16);
                }

                configuration.CheckboxName = source.Attribute(nameof(CheckboxName))?.Value;

                // Descendants collects ComboboxItem elements at any depth below source, not only
                // direct children. Default must already be parsed here, because a matching item
                // replaces DefaultValueText.
                var comboboxItemNodesXml = source?.Descendants(nameof(ComboboxItem));
                configuration.ParserDdfComboboxItemNodesXml(comboboxItemNodesXml);

                // Stores the result under the same key that was used for the lookup;
                // SetExistConfiguration needs parameters of a group to arrive in index order.
                SetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, fftpParameterGroup, parameterId, configuration);
            }
            return configuration;
        }

        /// <summary>
        /// Parses the attribute by its exact enum name (Enum.Parse throws on an unknown name) and
        /// sets at most one kind flag. The lists are checked in the order string, password,
        /// combobox, IP address, register combobox, register state combobox; a type in none of
        /// them, such as Label, sets no flag. A missing attribute leaves FieldType and every flag
        /// unchanged.
        /// </summary>
        private void ParserDdfFieldTypeXml(XAttribute fieldTypeXml)
        {
            if (fieldTypeXml != null)
            {
                FieldType = (FieldType)Enum.Parse(typeof(FieldType), fieldTypeXml.Value);
                if (FieldType == FieldType.IPAddress ||
                    FieldType == FieldType.IPPort ||
                    FieldType == FieldType.String ||
                    FieldType == FieldType.MultiValue ||
                    FieldType == FieldType.AccountParm ||
                    FieldType == FieldType.LicenseFile ||
                    FieldType == FieldType.LoginToken)
                {
                    IsFieldTypeString = true;
                }
                else if (
                    FieldType == FieldType.Password ||
                    FieldType == FieldType.StringMC ||
                    FieldType == FieldType.MultiValueMC ||
                    FieldType == FieldType.MultiValuePassword)
                {
                    IsFieldTypePassword = true;
                }
                else if (
                    FieldType == FieldType.Combobox ||
                    FieldType == FieldType.OnOffMC ||
                    FieldType == FieldType.BitMC ||
                    FieldType == FieldType.Enable)
                {
                    IsFieldTypeComboBox = true;
                }
                else if(
                    FieldType == FieldType.IPAddressMC ||
                    FieldType == FieldType.MACAddressMC ||
                    FieldType == FieldType.IPPortMC)
                {
                    IsFieldTypeIPAddress = true;
                }
                else if(
                    FieldType == FieldType.RegisterEnumStringNode ||
                    FieldType == FieldType.RegieterValueNode ||
                    FieldType == FieldType.ScopeSignalValueNode ||
                    FieldType == FieldType.ScopeSignalCaptureMethodNode ||
                    FieldType == FieldType.ScopeSignal2ValueNode)
                {
                    IsFieldTypeRegisterComboBox = true;
                }
                else if(
                    FieldType == FieldType.RegisterEnumStateNode ||
                    FieldType == FieldType.RegieterStateNode)
                {
                    IsFieldTypeRegisterStateComboBox = true;
                }
            }
        }

        /// <summary>
        /// Maps the Type text case-insensitively, so "U16" and "u16" both give U16; any other text,
        /// or a missing attribute, leaves ParameterType as it was.
        /// </summary>
        private void ParserDdfTypeXml(XAttribute typeXml)
        {
            if (typeXml != null)
            {
                switch (typeXml.Value.ToLower())
                {
                    case "u8":
                        ParameterType = ParameterType.U8;
                        break;
                    case "s16":
                        ParameterType = ParameterType.S16;
                        break;
                    case "u16":
                        ParameterType = ParameterType.U16;
                        break;
                    case "s32":
                        ParameterType = ParameterType.S32;
                        break;
                    case "u32":
                        ParameterType = ParameterType.U32;
                        break;
                    case "fl32":
                        ParameterType = ParameterType.Float32;
                        break;
                    case "fl64":
                        ParameterType = ParameterType.Fl64;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets Minimum and its display text. Label fields get only "-". MultiValue is tested
        /// before "*", so its minimum is always 0 whatever the attribute holds. "*" means the
        /// lowest value of ParameterType: S16 gives -32768, and Float32 gives float.MinValue, the
        /// most negative float. A missing attribute changes nothing.
        /// </summary>
        private void ParserDdfMinimumXml(XAttribute minimumXml)
        {
            if (minimumXml != null)
            {
                if (FieldType == FieldType.Label)
                {
                    MinimumText = "-";
                }
                else if (FieldType == FieldType.MultiValue)
                {
                    Minimum = 0.0;
                    MinimumText = "0";
                }
                else if (minimumXml.Value != "*")
                {
                    Minimum = ParseStringValue(minimumXml.Value);
                    MinimumText = ConvertToString(Minimum);
                }
                else
                {
                    switch (ParameterType)
                    {
                        case ParameterType.U8:
                            Minimum = byte.MinValue;
                            break;
                        case ParameterType.S16:
                            Minimum = short.MinValue;
                            break;
                        case ParameterType.U16:
                            Minimum = ushort.MinValue;
                            break;
                        case ParameterType.S32:
                            Minimum = int.MinValue;
                            break;
                        case ParameterType.U32:
                            Minimum = uint.MinValue;
                            break;
                        case ParameterType.Float32:
                            Minimum = float.MinValue;
                            break;
                        case ParameterType.Fl64:
                            Minimum = double.MinValue;
                            break;
                    }
                    MinimumText = ConvertToString(Minimum);
                }
            }
        }

        /// <summary>
        /// Mirrors the minimum parsing with each type's highest value, so U16 with "*" gives 65535.
        /// For MultiValue, the parsed number is replaced by Size / 2, which undoes the doubling
        /// done when Size was read. With "*", a MultiValue field takes the type limit instead,
        /// because that override sits only in the non-"*" branch.
        /// </summary>
        private void ParserDdfMaximumXml(XAttribute maximumXml)
        {
            if (maximumXml != null)
            {
                if (FieldType == FieldType.Label)
                {
                    MaximumText = "-";
                }
                else if (maximumXml.Value != "*")
                {
                    Maximum = ParseStringValue(maximumXml.Value);
                    if(FieldType == FieldType.MultiValue)
                    {
                        Maximum = Size / 2;
                    }
                    MaximumText = ConvertToString(Maximum);
                }
                else
                {
                    switch (ParameterType)
                    {
                        case ParameterType.U8:
                            Maximum = byte.MaxValue;
                            break;
                        case ParameterType.S16:
                            Maximum = short.MaxValue;
                            break;
                        case ParameterType.U16:
                            Maximum = ushort.MaxValue;
                            break;
                        case ParameterType.S32:
                            Maximum = int.MaxValue;
                            break;
                        case ParameterType.U32:
                            Maximum = uint.MaxValue;
                            break;
                        case ParameterType.Float32:
                            Maximum = float.MaxValue;
                            break;
                        case ParameterType.Fl64:
                            Maximum = double.MaxValue;
                            break;
                    }
                    MaximumText = ConvertToString(Maximum);
                }
            }
        }

        /// <summary>
        /// Runs only for combobox-kind fields. Items without a Key attribute are skipped, and a
        /// missing Value attribute passes null to ParseStringValue. When value == Default holds,
        /// the item's key becomes DefaultValueText, replacing the text set from the Default
        /// attribute. Afterwards both limit texts become "-", overriding what the Minimum and
        /// Maximum steps produced.
        /// </summary>
        private void ParserDdfComboboxItemNodesXml(IEnumerable<XElement> comboboxItemNodesXml)
        {
            if (comboboxItemNodesXml != null && IsFieldTypeComboBox)
            {
                foreach (var comboboxItemNode in comboboxItemNodesXml)
                {
                    var key = comboboxItemNode.Attribute("Key")?.Value;
                    var value = ParseStringValue(comboboxItemNode.Attribute("Value")?.Value);
                    var itemGrpNoStr = comboboxItemNode.Attribute("ItemGrpNo")?.Value;
                    if (key != null)
                    {
                        _comboboxItem.Add(key, value);
                        _comboboxItemWithGrpNo.Add((key, value, itemGrpNoStr));
                        if (value == Default)
                        {
                            DefaultValueText = key;
                        }
                    }
                }
                MinimumText = "-";
                MaximumText = "-";
            }
        }

        #region Buffered Singleton

        /// <summary>
        /// The cache is laid out as culture name, then device id, then firmware, then parameter
        /// group, then configurations in parameter order. It is static, so every instance and every
        /// group share it.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>>> _totalConfiguration = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>>>();

        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>>> TotalConfiguration => _totalConfiguration;

        /// <summary>
        /// Walks the four dictionary levels and returns null at the first missing one. The group
        /// level is matched by Id and Name rather than by key lookup, so a different
        /// FftpParameterGroup object with the same Id and Name still finds the entry. When nothing
        /// matches, FirstOrDefault yields the default pair, which the Equals test detects. Within
        /// the list, the first configuration whose Idx equals parameterId is returned.
        /// </summary>
        public static FftpConfiguration GetExistConfiguration(string language, string id, string firmware, FftpParameterGroup ffptParameterGroup, int parameterId)
        {
            FftpConfiguration result = null;
            if (_totalConfiguration.TryGetValue(language, out var dictLgAndDicTypes))
            {
                if (dictLgAndDicTypes.TryGetValue(id, out var dictTypeAndFirmwares))
                {
                    if (dictTypeAndFirmwares.TryGetValue(firmware, out var dictFirmwareAndParams))
                    {
                        var paramListPair = dictFirmwareAndParams.FirstOrDefault(x => x.Key.Id == ffptParameterGroup.Id && x.Key.Name == ffptParameterGroup.Name);
                        if (paramListPair.Equals(default(KeyValuePair<FftpParameterGroup, List<FftpConfiguration>>)))
                        {
                            return null;
                        }

                        foreach (var item in paramListPair.Value)
                        {
                            if (item.Idx == parameterId)
                            {
                                return item;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates only the levels that are missing: it attaches a new branch at the first absent
        /// key and returns, and it inserts into the existing list only when all four keys exist.
        /// List.Insert requires parameterId to be no greater than the list's count, so a group's
        /// parameters must arrive in order 0, 1, 2. Storing index 0 then 1 gives a two-item list,
        /// while storing index 2 into an empty list throws ArgumentOutOfRangeException. The group
        /// level uses ContainsKey, which relies on the dictionary's key equality for
        /// FftpParameterGroup rather than the Id/Name match in GetExistConfiguration.
        /// </summary>
        private static void SetExistConfiguration(string language, string id, string firmware, FftpParameterGroup ffptParameterGroup, int parameterId, FftpConfiguration configuration)
        {
            // These four containers are built fresh on every call, and each branch below uses only
            // the ones it needs.
            List<FftpConfiguration> configurationList = new List<FftpConfiguration>();
            Dictionary<FftpParameterGroup, List<FftpConfiguration>> paramGroupAndConfigurationListDict = new Dictionary<FftpParameterGroup, List<FftpConfiguration>>();
            Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>> firmwareAndParamGroupSet = new Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>();
            Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>> typeAndFirmwareAndParamGroupSet = new Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>>();
            if (!_totalConfiguration.ContainsKey(language))
            {
                // A null configuration, as the four-argument overload passes, leaves the new group
                // list empty.
                if (configuration != null) 
                {
                    configurationList.Insert(parameterId, configuration);
                }
                paramGroupAndConfigurationListDict.Add(ffptParameterGroup, configurationList);
                firmwareAndParamGroupSet.Add(firmware, paramGroupAndConfigurationListDict);
                typeAndFirmwareAndParamGroupSet.Add(id, firmwareAndParamGroupSet);
                _totalConfiguration.Add(language, typeAndFirmwareAndParamGroupSet);
                return;
            }

            if (!_totalConfiguration[language].ContainsKey(id))
            {
                if (configuration != null)
                {
                    configurationList.Insert(parameterId, configuration);
                }
                paramGroupAndConfigurationListDict.Add(ffptParameterGroup, configurationList);
                firmwareAndParamGroupSet.Add(firmware, paramGroupAndConfigurationListDict);
                _totalConfiguration[language].Add(id, firmwareAndParamGroupSet);
                return;
            }

            if (!_totalConfiguration[language][id].ContainsKey(firmware))
            {
                if (configuration != null)
                {
                    configurationList.Insert(parameterId, configuration);
                }
                paramGroupAndConfigurationListDict.Add(ffptParameterGroup, configurationList);
                _totalConfiguration[language][id].Add(firmware, paramGroupAndConfigurationListDict);
                return;
            }

            if (!_totalConfiguration[language][id][firmware].ContainsKey(ffptParameterGroup))
            {
                if (configuration != null)
                {
                    configurationList.Insert(parameterId, configuration);
                }
                _totalConfiguration[language][id][firmware].Add(ffptParameterGroup, configurationList);
                return;
            }

            _totalConfiguration[language][id][firmware][ffptParameterGroup].Insert(parameterId, configuration);
        }

        /// <summary>
        /// Registers the group key with an empty configuration list when any cache level is
        /// missing; FftpParameterGroup calls it for groups that contain no Param elements.
        /// </summary>
        internal static void SetExistConfiguration(string language, string id, string firmware, FftpParameterGroup ffptParameterGroup)
        {
            SetExistConfiguration(language, id, firmware, ffptParameterGroup, 0, null);
        }

        #endregion
    }
}
