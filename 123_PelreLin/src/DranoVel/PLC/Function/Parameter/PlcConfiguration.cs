/*
 * Builds parameter descriptors from a description-file XML element and keeps them in a shared
 * static tree keyed by culture name, id, firmware, parameter group and item position. ParserDdfXml
 * first asks GetExistConfiguration for a cached instance for the current UI culture. On a hit it
 * only refreshes the register list; on a miss it reads the element's attributes in a fixed order,
 * fills combobox, time-zone and association data, resolves the read/write slot and files the
 * result through SetExistConfiguration. The order matters because later steps read what earlier
 * ones set: Size feeds the TimeText maximum, FieldType and its flags decide how Default, Minimum
 * and Maximum are parsed, and Default picks the shown combobox text. Items for one group are
 * stored in a list indexed by itemId, so a new item can only be filed at a position no greater
 * than that list's current count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Describes one configurable parameter as read from a description-file element: display text,
    /// numeric type, range, default, address, combobox entries and association groups. Instances
    /// are shared through the static cache below, so one object may be handed to several callers
    /// for the same culture, id, firmware, group and item.
    /// </summary>
    [Serializable]
    public sealed class PlcConfiguration : PlcConfigurationBase
    {
        // 基本資訊 Tab上"一鍵掃描"按鈕基Ｈ的 掃描埠號功能，得根據DDF檔的掃描埠號設定的設定值來掃描。
        public static int AS300_CARD2_MODE_ADDRESS= 0x4087;
        /// <summary>
        /// These register addresses, like the mode address above, are public static and not
        /// readonly, so any code can reassign them at run time.
        /// </summary>
        public static int AS300_CARD2_IP_ADDRESS= 0x4080;
        public static int AS300_CARD2_SUBNET_MASK_ADDRESS= 0x4082;
        public static int AS300_CARD2_GATEWAY_ADDRESS= 0x4084;
        /// <summary>
        /// The AS_SCM addresses use the same low byte as the AS300 card-2 ones, in the same order:
        /// IP 0x40 against 0x4080, subnet mask 0x42 against 0x4082, gateway 0x44 against 0x4084,
        /// mode 0x47 against 0x4087.
        /// </summary>
        public static int AS_SCM_IP_ADDRESS = 0x40;
        public static int AS_SCM_SUBNET_MASK_ADDRESS = 0x42;
        public static int AS_SCM_GATEWAY_ADDRESS = 0x44;
        public static int AS_SCM_MODE_ADDRESS = 0x47;

        /// <summary>
        /// Cache of every parsed configuration, nested as culture name, then id, then firmware,
        /// then parameter group, then a list whose position is the itemId. Filled by
        /// SetExistConfiguration and read by GetExistConfiguration; nothing here removes entries,
        /// so a parameter parsed once for a culture is reused from then on.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>>> totalConfiguration
            = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>>>();
        /// <summary>
        /// Hands out the live dictionary itself, not a copy, so a caller that changes it changes
        /// what ParserDdfXml will find.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>>> TotalConfiguration
        {
            get
            {
                return totalConfiguration;
            }
        }

        /// <summary>
        /// Combobox Key,Value
        /// </summary>
        private Dictionary<string, object> comboboxItem = new Dictionary<string, object>();
        /// <summary>
        /// Copy of ComboboxItem taken once when the parameter is first built; later changes to
        /// comboboxItem do not reach it, so it keeps the entries as they were at build time. It
        /// stays null until that copy is made.
        /// </summary>
        private Dictionary<string, object> comboboxItemSpec;
        public override Dictionary<string, object> ComboboxItemSpec { get { return this.comboboxItemSpec; } }
        public override Dictionary<string, object> ComboboxItem { get { return this.comboboxItem; } }

        /// <summary>
        /// Combobox Key,Value,ItemGrpNo //事例：for USB地址
        /// </summary>
        private List<(string, object, string)> comboboxItemWithGrpNo = new List<(string, object, string)>();
        public override List<(string, object, string)> ComboboxItemWithGrpNo { get { return this.comboboxItemWithGrpNo; } }

        /// <summary>
        /// Filled from the AssociationGroup elements while parsing, one entry per element in
        /// document order.
        /// </summary>
        private List<IAssociationGroup> associationGroupsList = new List<IAssociationGroup>();
        public override List<IAssociationGroup> AssociationGroupsList { get { return this.associationGroupsList; } }

        /// <summary>
        /// Internal, so instances are created inside this assembly, here by ParserDdfXml.
        /// </summary>
        internal PlcConfiguration() { }

        public void Dispose()
        { }

        /// <summary>
        /// 由DDF中屬性參數所構成的物件
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static PlcConfiguration ParserDdfXml(XElement source, string id, string firmware, PlcParameterGroup PlcParameterGroup, int itemId)
        {
            // The lookup uses the current UI culture, so the same parameter is parsed and cached
            // separately for each culture, and culture-dependent texts such as the time-zone
            // descriptions are built per culture.
            PlcConfiguration parameter = GetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, PlcParameterGroup, itemId);
            if (parameter != null)
            {
                // A cached object is shared, so only its register list is refreshed from the group
                // being parsed now; everything else read from the XML stays as first built, and
                // source is not read again.
                parameter.RegisterList = PlcParameterGroup.RegisterList;
            }

            if (parameter == null)
            {
                parameter = new PlcConfiguration();
                // Set before the element is read, ahead of the register-unit lookups done for
                // register comboboxes in step 18.
                parameter.RegisterList = PlcParameterGroup.RegisterList;
                {
                    // With a null source nothing is read, yet the empty parameter is still copied
                    // into comboboxItemSpec and cached below, so later calls for the same key
                    // return that empty object.
                    if (source != null)
                    {
                        //1.description
                        XAttribute aDescription = source.Attribute("Description");
                        if (aDescription != null)
                        {
                            parameter.Description = aDescription.Value;
                        }

                        //2.unit
                        XAttribute aUnit = source.Attribute("Unit");
                        if (aUnit != null)
                        {
                            parameter.Unit = aUnit.Value;
                        }

                        //3.Parameter Number
                        XAttribute aId = source.Attribute(DDF_ID);
                        if (aId != null)
                        {
                            // The Id is the raw attribute text with a fixed prefix, e.g. 12.3
                            // becomes Param-12.3; Idx, which the cache lookup matches on, is set
                            // only when the attribute exists.
                            parameter.Id = "Param-" + aId.Value;
                            parameter.Idx = itemId;
                        }
                        //4.Field Types
                        XAttribute aFieldType = source.Attribute("FieldType");
                        if (aFieldType != null)
                        {
                            // Enum.Parse here is case-sensitive and throws on a name FieldType
                            // does not define, which ends parsing of this element before it is
                            // cached.
                            parameter.FieldType = (FieldType)Enum.Parse(typeof(FieldType), aFieldType.Value);
                            // Only the first matching group sets its flag, so each FieldType
                            // raises at most one IsFieldType flag; types listed in none raise
                            // none, and their Default, Minimum and Maximum are parsed as numbers
                            // below.
                            if (parameter.FieldType == FieldType.TextAll ||
                                parameter.FieldType == FieldType.ItemText ||
                                parameter.FieldType == FieldType.TimeText ||
                                parameter.FieldType == FieldType.ReadonlyItemText ||
                                parameter.FieldType == FieldType.RegisterStateTitle ||
                                parameter.FieldType == FieldType.RegisterNameTitle)
                            {
                                parameter.IsFieldTypeString = true;
                            }
                            else if (parameter.FieldType == FieldType.Password ||
                                parameter.FieldType == FieldType.ItemPassword ||
                                parameter.FieldType == FieldType.RegisterHex4Title)
                            {
                                parameter.IsFieldTypePassword = true;
                            }
                            else if (parameter.FieldType == FieldType.Combobox ||
                                parameter.FieldType == FieldType.Date ||
                                parameter.FieldType == FieldType.ComboBoxList ||
                                parameter.FieldType == FieldType.TimeZone)
                            {
                                parameter.IsFieldTypeComboBox = true;
                            }
                            else if (parameter.FieldType == FieldType.IPAddress ||
                                parameter.FieldType == FieldType.RegisterHex8Title ||
                                parameter.FieldType == FieldType.RegisterDescription)
                            {
                                parameter.IsFieldTypeIPAddress = true;
                            }
                            else if (parameter.FieldType == FieldType.RegisterComboBox ||
                                parameter.FieldType == FieldType.RegisterBit ||
                                parameter.FieldType == FieldType.RegisterStateComboBox ||
                                parameter.FieldType == FieldType.RegisterStateBit ||
                                parameter.FieldType == FieldType.RegisterHex16Title)
                            {
                                parameter.IsFieldTypeRegisterComboBox = true;
                            }
                            else if (parameter.FieldType == FieldType.RegisterStateHex4Title ||
                                parameter.FieldType == FieldType.RegisterStateComboBoxEx)
                            {
                                parameter.IsFieldTypeRegisterStateComboBox = true;
                            }
                        }
                        //5.Size
                        XAttribute aSize = source.Attribute("Size");
                        if (aSize != null)
                        {
                            // Convert.ToInt32 reads decimal text and throws on text that is not a
                            // number.
                            parameter.Size = Convert.ToInt32(aSize.Value);
                            if (parameter.FieldType == FieldType.TimeText)
                            {
                                // TimeText sizes are doubled, e.g. Size 10 becomes 20; step 10
                                // halves it back to 10 for the maximum, which relies on Size being
                                // read before Maximum.
                                parameter.Size = parameter.Size * 2;
                            }
                        }

                        //6.type
                        XAttribute aType = source.Attribute("Type");
                        if (aType != null)
                        {
                            // When the base reports this as a child of a bit parameter, the Type
                            // text is ignored and the type is Bit.
                            if (parameter.IsBitParmeterChildren)
                            {
                                parameter.ParameterType = ParameterType.Bit;
                            }
                            else
                            {
                                // Matching is done on lower case, so U16 and u16 both give UInt16.
                                switch (aType.Value.ToLower())
                                {
                                    case "u8":
                                        parameter.ParameterType = ParameterType.UInt8Array;
                                        break;
                                    case "s16":
                                        parameter.ParameterType = ParameterType.Int16;
                                        break;
                                    case "u16":
                                        parameter.ParameterType = ParameterType.UInt16;
                                        break;
                                    case "s32":
                                        parameter.ParameterType = ParameterType.Int32;
                                        break;
                                    case "u32":
                                        parameter.ParameterType = ParameterType.UInt32;
                                        break;
                                    case "fl32":
                                        parameter.ParameterType = ParameterType.Float;
                                        break;
                                    case "fl64":
                                        parameter.ParameterType = ParameterType.Double;
                                        break;
                                    // An unknown type text leaves ParameterType as it was, and the
                                    // * range lookups in steps 9 and 10 then find no case for it.
                                    default:
                                        break;
                                }
                            }
                        }

                        //7.Label Name
                        XAttribute aLabelName = source.Attribute("LabelName");
                        // A missing LabelName gives an empty string, never null.
                        parameter.LabelName = aLabelName == null ? string.Empty : aLabelName.Value;

                        //8.Default
                        XAttribute aDefault = source.Attribute("Default");
                        if (aDefault != null)
                        {
                            // String and password fields keep the raw default text; every other
                            // field is parsed to a number and printed back, so DefaultValueText
                            // holds the normalized form rather than the text as written.
                            if (parameter.IsFieldTypeString || parameter.IsFieldTypePassword)
                            {
                                parameter.DefaultValueText = aDefault.Value;
                            }
                            else
                            {
                                parameter.Default = parameter.ParseStringValue(aDefault.Value);
                                parameter.DefaultValueText = parameter.ConvertToString(parameter.Default);
                            }
                        }
                        //9.Minimum
                        XAttribute aMinimum = source.Attribute("Minimum");
                        if (aMinimum != null)
                        {
                            // Item passwords show - for the minimum and leave the numeric Minimum
                            // untouched.
                            if (parameter.FieldType == FieldType.ItemPassword)
                            {
                                parameter.MinimumText = "-";
                            }
                            else if (parameter.FieldType == FieldType.TimeText)
                            {
                                //Time Text 字串長度設定為 0
                                parameter.Minimum = 0;
                                parameter.MinimumText = "0";
                            }
                            else if (aMinimum.Value != "*")
                            {
                                // An explicit minimum is parsed with the type chosen in step 6 and
                                // printed back in normalized form.
                                parameter.Minimum = parameter.ParseStringValue(aMinimum.Value);
                                parameter.MinimumText = parameter.ConvertToString(parameter.Minimum);
                            }
                            else
                            {
                                // A * minimum means the lowest value of the numeric type, e.g.
                                // -32768 for s16 and 0 for u16; for Bit or an unset type no case
                                // matches, Minimum keeps its earlier value and only its text is
                                // rebuilt.
                                switch (parameter.ParameterType)
                                {
                                    case ParameterType.UInt8Array:
                                        parameter.Minimum = byte.MinValue;
                                        break;
                                    case ParameterType.Int16:
                                        parameter.Minimum = short.MinValue;
                                        break;
                                    case ParameterType.UInt16:
                                        parameter.Minimum = ushort.MinValue;
                                        break;
                                    case ParameterType.Int32:
                                        parameter.Minimum = int.MinValue;
                                        break;
                                    case ParameterType.UInt32:
                                        parameter.Minimum = uint.MinValue;
                                        break;
                                    case ParameterType.Float:
                                        parameter.Minimum = float.MinValue;
                                        break;
                                    case ParameterType.Double:
                                        parameter.Minimum = double.MinValue;
                                        break;
                                }
                                parameter.MinimumText = parameter.ConvertToString(parameter.Minimum);
                            }
                        }

                        //10.Maximum
                        XAttribute aMaximum = source.Attribute("Maximum");
                        if (aMaximum != null)
                        {
                            if (parameter.FieldType == FieldType.ItemPassword)
                            {
                                parameter.MaximumText = "-";
                            }
                            else if (aMaximum.Value != "*")
                            {
                                parameter.Maximum = parameter.ParseStringValue(aMaximum.Value);
                                // For TimeText the parsed maximum is discarded and replaced by
                                // half the doubled Size, which is the Size attribute as written; a
                                // * maximum on TimeText takes the type-range branch instead.
                                if (parameter.FieldType == FieldType.TimeText)
                                {
                                    parameter.Maximum = parameter.Size / 2;
                                }
                                parameter.MaximumText = parameter.ConvertToString(parameter.Maximum);
                            }
                            else
                            {
                                // A * maximum means the largest value of the type, e.g. 65535 for
                                // u16 and 2147483647 for s32; types with no case leave Maximum
                                // unchanged while its text is rebuilt.
                                switch (parameter.ParameterType)
                                {
                                    case ParameterType.UInt8Array:
                                        parameter.Maximum = byte.MaxValue;
                                        break;
                                    case ParameterType.Int16:
                                        parameter.Maximum = short.MaxValue;
                                        break;
                                    case ParameterType.UInt16:
                                        parameter.Maximum = ushort.MaxValue;
                                        break;
                                    case ParameterType.Int32:
                                        parameter.Maximum = int.MaxValue;
                                        break;
                                    case ParameterType.UInt32:
                                        parameter.Maximum = uint.MaxValue;
                                        break;
                                    case ParameterType.Float:
                                        parameter.Maximum = float.MaxValue;
                                        break;
                                    case ParameterType.Double:
                                        parameter.Maximum = double.MaxValue;
                                        break;
                                }
                                parameter.MaximumText = parameter.ConvertToString(parameter.Maximum);
                            }
                        }

                        //11.Address
                        XAttribute aAddress = source.Attribute("Address");
                        if (aAddress != null)
                        {
                            // Address text is hexadecimal, e.g. 1A gives 26; an empty attribute
                            // gives 0, and AddressText keeps the text as written.
                            parameter.Address = string.IsNullOrEmpty(aAddress.Value) ? 0 : Convert.ToInt32(aAddress.Value, 16);
                            parameter.AddressText = aAddress.Value;
                        }
                        //14.Hlp Link File Name
                        XAttribute aHlpLinkFileName = source.Attribute("HlpLinkFileName");
                        if (aHlpLinkFileName != null)
                        {
                            parameter.HlpLinkFileName = aHlpLinkFileName.Value;
                        }
                        //15.Hlp Link File Page
                        XAttribute aHlpLinkFilePage = source.Attribute("HlpLinkFilePage");
                        if (aHlpLinkFilePage != null)
                        {
                            // The help page number is decimal, unlike Address and FieldAttribute;
                            // empty text gives 0.
                            parameter.HlpLinkFilePage = string.IsNullOrEmpty(aHlpLinkFilePage.Value) ? 0 : Convert.ToInt32(aHlpLinkFilePage.Value, 10);
                        }
                        //16.Field Attribute List
                        XAttribute aFieldAttribute = source.Attribute("FieldAttribute");
                        if (aFieldAttribute != null)
                        {
                            // FieldAttribute is hexadecimal parsed into a 16-bit signed value, so
                            // text with the top bit set comes out negative, e.g. FFFF gives -1.
                            parameter.FieldAttribute = string.IsNullOrEmpty(aFieldAttribute.Value) ? (short)0 : Convert.ToInt16(aFieldAttribute.Value, 16);
                        }
                        //17.Hlp Link Check Box Name
                        XAttribute aCheckboxName = source.Attribute("CheckboxName");
                        if (aCheckboxName != null)
                        {
                            parameter.CheckboxName = aCheckboxName.Value;
                        }

                        //18.Item
                        IEnumerable<XElement> item = source?.Descendants("ComboboxItem");
                        // Descendants searches all depths below source and returns an empty
                        // sequence when there is no match, so a parameter with no ComboboxItem
                        // elements ends with empty item lists.
                        if (item != null)
                        {
                            // Items are read only for the combobox-style flags from step 4; for
                            // other field types any ComboboxItem elements are skipped.
                            if (parameter.IsFieldTypeComboBox || parameter.IsFieldTypeRegisterComboBox || parameter.IsFieldTypeRegisterStateComboBox)
                            {
                                var foundDefaultValue = false;
                                foreach (var eachItem in item)
                                {
                                    var ItemKey = eachItem.Attribute("Key")?.Value;
                                    // Each value is parsed with the parameter's own type so that
                                    // it can be compared with Default below.
                                    var ItemValue = parameter.ParseStringValue(eachItem.Attribute("Value")?.Value);
                                    var ItemGrpNo = eachItem.Attribute("ItemGrpNo")?.Value;
                                    // Items without a Key are skipped entirely; a repeated Key
                                    // makes Dictionary.Add throw, ending the parse before the
                                    // parameter is cached.
                                    if (ItemKey != null)
                                    {
                                        parameter.comboboxItem.Add(ItemKey, ItemValue);
                                        // The grouped list gets the same pair plus ItemGrpNo,
                                        // which is null when the attribute is absent, in the same
                                        // order as comboboxItem.
                                        parameter.comboboxItemWithGrpNo.Add((ItemKey, ItemValue, ItemGrpNo));

                                        // ItemValue and Default are both Double, so == compares
                                        // numbers. A default that never matches falls through to
                                        // the first-item fallback below.
                                        if (!foundDefaultValue && ItemValue == parameter.Default) //第一次遇到 ==DefaultValue 時
                                        {
                                            // Only the first item whose value equals Default sets
                                            // the shown text; later items with an equal value are
                                            // ignored.
                                            if (parameter.IsFieldTypeRegisterComboBox) //暫存器下拉式選單
                                            {
                                                RegisterUnit _RegisterUnit = parameter.GetRegisterUnitByDeviceName(ItemKey);//用 registerListUnit.CompareTo 後回傳此值

                                                // The shown text is the unit's device name followed
                                                // by its start number and, where dotted addresses
                                                // are allowed, a dot and the lower dot bound, e.g. M
                                                // and 222 give M222, or M222.0 when the lower bound
                                                // is 0.
                                                string p_DeviceName = _RegisterUnit.DeviceName + _RegisterUnit.DeviceStart.ToString();
                                                if (_RegisterUnit.CanDot)
                                                {
                                                    p_DeviceName = p_DeviceName + '.' + _RegisterUnit.DotRange.LowerBound.ToString();
                                                }

                                                parameter.DefaultValueText = p_DeviceName;//EX: "M222" or displayName in RegisterListUnit
                                            }
                                            else
                                            {
                                                parameter.DefaultValueText = ItemKey;//EX: "TP-485" or "PC-USB" or ...
                                            }

                                            foundDefaultValue = true;
                                        }
                                    }
                                }
                                // Combobox fields show - for both limits, replacing any text set
                                // in steps 9 and 10, while the numeric Minimum and Maximum stay as
                                // parsed.
                                parameter.MinimumText = "-";
                                parameter.MaximumText = "-";
                                // With no matching item the first key is shown. For register combo
                                // boxes that key is resolved as a register device name, so it
                                // needs a register unit to exist for it.
                                if (!foundDefaultValue && parameter.comboboxItem.Count > 0)  //No match (ItemKey-ItemValue pairs in ddf file)-> display the first ItemKey-ItemValue pair
                                {
                                    // The first key the dictionary enumerates becomes the fallback
                                    // text.
                                    var p_DeveiceNameKey = parameter.comboboxItem.Keys.First();
                                    if (!parameter.IsFieldTypeRegisterComboBox)
                                    {
                                        parameter.DefaultValueText = p_DeveiceNameKey;
                                    }
                                    else
                                    {
                                        RegisterUnit _RegisterUnit = parameter.GetRegisterUnitByDeviceName(p_DeveiceNameKey);//用 registerListUnit.CompareTo 後回傳此值

                                        string p_DeviceName = _RegisterUnit.DeviceName + _RegisterUnit.DeviceStart.ToString();
                                        if (_RegisterUnit.CanDot)
                                        {
                                            p_DeviceName = p_DeviceName + '.' + _RegisterUnit.DotRange.LowerBound.ToString();
                                        }
                                        parameter.DefaultValueText = p_DeviceName;//EX: "M222" or displayName in RegisterListUnit
                                    }
                                }
                            }
                        }

                        // TimeZone fields are also combobox-flagged in step 4, so any ComboboxItem
                        // entries from the XML are already present and the zones are appended
                        // after them; a zone description equal to an existing key makes Add throw.
                        if (parameter.FieldType == FieldType.TimeZone)
                        {
                            // This search keeps its own found flag, so a zone matching Default
                            // replaces any text already chosen from XML items in step 18.
                            var foundDefaultValue = false;
                            double valueOffset = 0;
                            // Zones come in the order Enum.GetValues returns them, ascending by
                            // underlying value, and each gets its position in that order as value,
                            // 0, 1, 2 and so on, rather than the enum's own value; a Default of 3
                            // therefore selects the fourth zone.
                            foreach (PlcTimeZone timeZone in PlcTimeZone.GetValues(typeof(PlcTimeZone)).Cast<PlcTimeZone>().ToList<PlcTimeZone>())
                            {
                                string ItemKey = string.Empty;
                                ItemKey = (new EnumToMultiLanguage<PlcTimeZone>(timeZone)).Description;
                                parameter.comboboxItem.Add(ItemKey, valueOffset);
                                // valueOffset and Default are both Double, so the zone whose
                                // position equals Default is the one shown.
                                if (!foundDefaultValue && valueOffset == parameter.Default)
                                {
                                    parameter.DefaultValueText = ItemKey;
                                    foundDefaultValue = true;
                                }
                                valueOffset++;
                            }
                            // As with the other combobox fields, both limit texts show -.
                            parameter.MinimumText = "-";
                            parameter.MaximumText = "-";
                            // If no zone position equals Default, the first key enumerated is
                            // shown, which is an XML item key when the XML supplied any.
                            if (!foundDefaultValue && parameter.comboboxItem.Count > 0)
                            {
                                var p_DeveiceNameKey = parameter.comboboxItem.Keys.First();
                                parameter.DefaultValueText = p_DeveiceNameKey;
                            }
                        }

                        // Each AssociationGroup element at any depth under source becomes one
                        // AssociationGroup object.
                        IEnumerable<XElement> associationGroup = source?.Descendants("AssociationGroup");
                        if (associationGroup != null)
                        {
                            foreach (var eachAssociationGroup in associationGroup)
                            {
                                var n_group = new AssociationGroup();
                                // Every attribute read here is required: a missing one makes
                                // .Value throw NullReferenceException, and the parameter is then
                                // not cached.
                                n_group.SrcParamNo = eachAssociationGroup.Attribute("SrcParamNo").Value;
                                n_group.SrcBitNo = eachAssociationGroup.Attribute("SrcBitNo").Value;
                                n_group.SrcValueText1 = eachAssociationGroup.Attribute("SrcValueText1").Value;
                                n_group.SrcValueText2 = eachAssociationGroup.Attribute("SrcValueText2").Value;
                                n_group.DstValueText = eachAssociationGroup.Attribute("DstValueText").Value;
                                // Control and Condition are decimal integers cast straight to
                                // their enums; a number outside the defined members is kept as is
                                // without error.
                                n_group.Control = (AssociationControl)int.Parse(eachAssociationGroup.Attribute("Control").Value);
                                n_group.Condition = (AssociationCondition)int.Parse(eachAssociationGroup.Attribute("Condition").Value);
                                n_group.ComboGrpNo = eachAssociationGroup.Attribute("ComboGrpNo").Value;

                                IEnumerable<XElement> associationItem = eachAssociationGroup?.Descendants("AssociationItem");
                                if (associationItem != null)
                                {
                                    // A list is created for every group, empty when it has no
                                    // AssociationItem elements; each item's three attributes are
                                    // required in the same way as the group's.
                                    n_group.AssociationItemsList = new List<IAssociationItem>();
                                    foreach (var eachAssociationItem in associationItem)
                                    {
                                        var n_Item = new AssociationItem();
                                        n_Item.DstBitNo= eachAssociationItem.Attribute("DstBitNo").Value;
                                        n_Item.DstParamNo = eachAssociationItem.Attribute("DstParamNo").Value;
                                        n_Item.DstGroupNo = eachAssociationItem.Attribute("DstGroupNo").Value;
                                        n_group.AssociationItemsList.Add(n_Item);
                                    }
                                }

                                parameter.associationGroupsList.Add(n_group);
                            }
                        }

                        //ECKIT-830_Rockwell Automation MicroLogix 1100_增加顯示兩個對應Port
                        var p_IdSplit = parameter.Id.Replace("Param-", "");
                        // Only the part before the first dot of the numeric id is used, e.g.
                        // Param-12.3 gives 12.
                        if (p_IdSplit.Contains('.'))
                        {
                            p_IdSplit = p_IdSplit.Split('.')[0];
                        }
                        var p_foundIndex = -1;//開始搜尋
                        // An id that is not an integer leaves the slot at -1.
                        if (int.TryParse(p_IdSplit, out int p_findId))
                        {
                            // Takes the key of the first entry, in the dictionary's enumeration
                            // order, whose list holds the id; entries with a null list are
                            // skipped.
                            foreach (var eachItem in PlcParameterGroup.ParamRW_Dic)
                            {
                                if (eachItem.Value != null)
                                {
                                    if (eachItem.Value.Any(x => x == p_findId))
                                    {
                                        p_foundIndex = eachItem.Key;
                                        break;
                                    }
                                }
                            }
                        }

                        // ParamRW_Item is that key, or -1 when the id appears in no list.
                        parameter.ParamRW_Item = p_foundIndex;
                    }
                    // The spec copy is made after all items, time zones included, have been added,
                    // and it is made even when source was null.
                    parameter.comboboxItemSpec = new Dictionary<string, object>(parameter.comboboxItem);
                    // Filed under the same key the lookup above uses. Lookups match on Idx, which
                    // is set only when the ID attribute exists, so a parameter without it may not
                    // be found again by itemId.
                    parameter.SetExistConfiguration(UIFrameworkManager.LanguageManager.CurrentCulture.ToString(), id, firmware, PlcParameterGroup, itemId, parameter);
                }
            }

            return parameter;
        }

        /// <summary>
        /// 取得已存在的參數
        /// </summary>
        /// <param name="language"></param>
        /// <param name="id"></param>
        /// <param name="firmware"></param>
        /// <param name="group"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static PlcConfiguration GetExistConfiguration(string language, string id, string firmware, PlcParameterGroup group, int itemId)
        {
            // Returns null unless every level of the nested key exists and some cached entry has
            // Idx equal to itemId.
            PlcConfiguration parameter = null;
            if (totalConfiguration.ContainsKey(language)
                    && totalConfiguration[language].ContainsKey(id)
                    && totalConfiguration[language][id].ContainsKey(firmware)
                    && totalConfiguration[language][id][firmware].ContainsKey(group))
            {
                // The Idx match only decides whether to return; the object returned is the one at
                // list position itemId, and if the list has fewer than itemId + 1 entries that
                // index throws ArgumentOutOfRangeException.
                foreach (var eachParameter in totalConfiguration[language][id][firmware][group])
                {
                    if (eachParameter.Idx == itemId)
                    {
                        parameter = totalConfiguration[language][id][firmware][group][itemId];
                    }
                }
            }
            return parameter;
        }

        /// <summary>
        /// 設定已存在的參數
        /// </summary>
        /// <param name="language"></param>
        /// <param name="id"></param>
        /// <param name="firmware"></param>
        /// <param name="group"></param>
        /// <param name="itemId"></param>
        /// <param name="configuration"></param>
        public void SetExistConfiguration(string language, string id, string firmware, PlcParameterGroup group, int itemId, PlcConfiguration configuration)
        {
            // Although an instance method, it reads no instance state and files the configuration
            // argument, which ParserDdfXml passes as the instance itself. The containers are built
            // up front, but only those for missing levels are attached; existing levels are
            // reused.
            var groupList = new List<PlcConfiguration>();
            var groupDic = new Dictionary<PlcParameterGroup, List<PlcConfiguration>>();
            var firmwareDic = new Dictionary<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>();
            var idDic = new Dictionary<string, Dictionary<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>>();
            // Each branch creates the first missing level and everything under it, then returns;
            // the new list starts empty, so itemId must be 0 there or Insert throws
            // ArgumentOutOfRangeException.
            if (!totalConfiguration.ContainsKey(language))
            {
                groupList.Insert(itemId, configuration);
                groupDic.Add(group, groupList);
                firmwareDic.Add(firmware, groupDic);
                idDic.Add(id, firmwareDic);
                totalConfiguration.Add(language, idDic);
                return;
            }
            if (!totalConfiguration[language].ContainsKey(id))
            {
                groupList.Insert(itemId, configuration);
                groupDic.Add(group, groupList);
                firmwareDic.Add(firmware, groupDic);
                totalConfiguration[language].Add(id, firmwareDic);
                return;
            }
            if (!totalConfiguration[language][id].ContainsKey(firmware))
            {
                groupList.Insert(itemId, configuration);
                groupDic.Add(group, groupList);
                totalConfiguration[language][id].Add(firmware, groupDic);
                return;
            }
            if (!totalConfiguration[language][id][firmware].ContainsKey(group))
            {
                groupList.Insert(itemId, configuration);
                totalConfiguration[language][id][firmware].Add(group, groupList);
                return;
            }
            // All levels exist. Insert accepts itemId from 0 to the list's count: at the count it
            // appends, below it the entry already at that position and those after it shift up by
            // one, and above it Insert throws.
            totalConfiguration[language][id][firmware][group].Insert(itemId, configuration);
        }
    }
}
