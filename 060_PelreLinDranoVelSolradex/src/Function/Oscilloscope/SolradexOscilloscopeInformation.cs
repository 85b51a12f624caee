/*
 * Loads an oscilloscope description from the XML element that the device resource returns, and
 * turns it into lookup tables and value-conversion helpers. The constructor creates empty
 * collections and then parses the XML sections in a fixed order. That fills the channel parameter
 * pairs, the sampling-frequency setting values, the data types, the normal items, the default
 * channel groups and the monitor and user-array index ranges. After that, callers read the object
 * through its properties and Get methods. These either look up the parsed tables or compute
 * numeric setting values from an index using fixed masks and offsets. Parameter items are built
 * lazily from the resource's parameter unit on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Core;
using System.Xml.Linq;
using System.Globalization;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class SolradexOscilloscopeInformation
    {
        /// <summary>
        /// 基本設定
        /// </summary>
        #region public 類型
        public Product.SolradexDeviceIdCode Id { get { return this.solradexReosurce.DeviceIdCode; } }

        public string Firmware { get { return this.solradexReosurce.FirmwareVersion; } }

        #endregion
        #region private 類型

        #region static 變數


        static Dictionary<Product.SolradexDeviceIdCode, Dictionary<string, Dictionary<string, SolradexOscilloscopeInformation>>> solradexOscilloscopeInformations = new Dictionary<PelreLin.DranoVel.Solradex.Product.SolradexDeviceIdCode, Dictionary<string, Dictionary<string, SolradexOscilloscopeInformation>>>();

        #endregion

       

        #region 變數
        /// <summary>
        /// Stays null until the first read of ParameterItems, which builds and caches it.
        /// </summary>
        Dictionary<int, IEnumerable<int>> parameterItems;
        List<NormalItem> normalItems;
        /// <summary>
        /// Maps a channel index to a two-element array {group, item} parsed from text such as
        /// "P1-5".
        /// </summary>
        Dictionary<int, int[]> channelSettingParameters;
        /// <summary>
        /// Maps a sampling frequency to its setting value text. Frequency 0 is never stored.
        /// </summary>
        Dictionary<int, string> samplingFrequencySettingValues;
        List<SolradexDeviceChannel.SolradexDeviceDataType> deviceDataTypes;
        List<SolradexChannelGroup> defaultChannelGroups;
        ISolradexResource solradexReosurce;

       

        #endregion
        #endregion

        #region  函式
        #region public 函式

        /// <summary>
        /// The collections must exist before GetInformationFromDdf runs, because every parse method
        /// adds into them. Any parse exception leaves the constructor, so no half-built instance is
        /// returned.
        /// </summary>
        public SolradexOscilloscopeInformation(ISolradexResource solradexResource)
        {
            this.solradexReosurce = solradexResource;
            this.normalItems = new List<NormalItem>();
            this.channelSettingParameters = new Dictionary<int, int[]>();
            this.samplingFrequencySettingValues = new Dictionary<int, string>();
            deviceDataTypes = new List<SolradexDeviceChannel.SolradexDeviceDataType>();
            defaultChannelGroups = new List<SolradexChannelGroup>();
            this.solradexReosurce.ReadOscilloscopeData();
            GetInformationFromDdf();
        }

        /// <summary>
        /// Throws when the resource gives no element. AuxiliaryFunction and UserArray may be
        /// absent. The other sections are dereferenced directly, so a missing element makes its
        /// parse method throw.
        /// </summary>
        private void GetInformationFromDdf()
        {
            XElement source = solradexReosurce.ReadOscilloscopeData();
            if (source == null)
            {
                throw new Exception("示波器節點為空");
            }
            ParseCommonSettingNode(source);
            XElement auxiliaryFunctionElement = source.Element("AuxiliaryFunction");
            ParseAuxiliaryFunctionNode(auxiliaryFunctionElement);
            XElement samplingFrequencySettingElement = source.Element("SamplingFrequencySetting");
            ParseSamplingFrequencySettingNode(samplingFrequencySettingElement);

            XElement channelSet = source.Element("ChannelSetting");
            this.ParseChannelSettingNode(channelSet);
            XElement devicedatatypes = source.Element("DeviceDataTypes");
            this.ParseDeviceDataTypesNode(devicedatatypes);
            XElement normalItems = source.Element("NormalItems");
            this.ParseNormalItemsNode(normalItems);
            XElement quicksettings = source.Element("QuickSettings");
            this.ParseQuickSettingsNode(quicksettings);
            XElement monitorSettings = source.Element("Monitor");
            this.ParseMonitorItemsNode(monitorSettings);
            XElement useArray = source.Element("UserArray");
            this.ParseUseArrayNode(useArray);
        }

        /// <summary>
        /// Both root attributes are required. A missing or non-numeric value makes int.Parse, or
        /// the Value access, throw.
        /// </summary>
        private void ParseCommonSettingNode(XElement source)
        {
            XAttribute channelNumber = source.Attribute("ChannelNumber");
            XAttribute recordTime = source.Attribute("RecordTime");
            this.ChannelNumber = int.Parse(channelNumber.Value);
            this.MaxMonitorSeconds = int.Parse(recordTime.Value);
        }

        /// <summary>
        /// When the section is absent, fixed defaults are used: group 2, item 30, and the auto-stop
        /// values "7" and "-7".
        /// </summary>
        private void ParseAuxiliaryFunctionNode(XElement source)
        {
            if (source == null)
            {
                AuxiliaryFunctionParameterGroupNum = 2;
                AuxiliaryFunctionParameterItemNum = 30;
                AuxiliaryFunctionParameterDisableScopeAutoStopValue = "7";
                AuxiliaryFunctionParameterEnableScopeAutoStopValue = "-7";
                return;
            }
            XAttribute param = source.Attribute("Param");
            XAttribute paramDefValue = source.Attribute("ParamDefValue");
            // Splitting on 'P' and '-' with empty entries removed turns "P2-30" into {"2", "30"}.
            // The first part is the group and the second the item.
            string[] paramSpilt = param.Value.Split(new char[] { 'P', '-' }, StringSplitOptions.RemoveEmptyEntries);
            AuxiliaryFunctionParameterGroupNum = int.Parse(paramSpilt[0]);
            AuxiliaryFunctionParameterItemNum = int.Parse(paramSpilt[1]);
            AuxiliaryFunctionParameterDisableScopeAutoStopValue = paramDefValue.Value;
            // The enable value is the disable value with a leading minus sign, so "7" becomes
            // "-7".
            AuxiliaryFunctionParameterEnableScopeAutoStopValue = "-" + AuxiliaryFunctionParameterDisableScopeAutoStopValue;
        }

        /// <summary>
        /// SettingParameter uses the same "P{group}-{item}" form as the auxiliary parameter. Each
        /// child of SamplingFrequencies needs a numeric Frequency and a SettingValue.
        /// </summary>
        private void ParseSamplingFrequencySettingNode(XElement source)
        {
            XAttribute samplingFrequencySetting = source.Attribute("SettingParameter");
            XElement samplingFrequencies = source.Element("SamplingFrequencies");
            string[] samplingFrequencySettingSpilt = samplingFrequencySetting.Value.Split(new char[] { 'P', '-' }, StringSplitOptions.RemoveEmptyEntries);
            SamplingFrequencyParameterGroupNum = int.Parse(samplingFrequencySettingSpilt[0]);
            SamplingFrequencyParameterItemNum = int.Parse(samplingFrequencySettingSpilt[1]);
            foreach (XElement eachSamplingFrequency in samplingFrequencies.Elements())
            {
                XAttribute frequency = eachSamplingFrequency.Attribute("Frequency");
                XAttribute settingValue = eachSamplingFrequency.Attribute("SettingValue");
                int sFrequency = int.Parse(frequency.Value);
                string sSettingValue = settingValue.Value;
                // Entries with frequency 0 are dropped. A repeated non-zero frequency makes
                // Dictionary.Add throw.
                if (sFrequency != 0)
                    this.samplingFrequencySettingValues.Add(sFrequency, sSettingValue);
            }
        }

        /// <summary>
        /// Each child needs an Index and a SettingParameter. A duplicate Index makes Dictionary.Add
        /// throw.
        /// </summary>
        private void ParseChannelSettingNode(XElement source)
        {
            foreach (XElement eachchannel in source.Elements())
            {
                XAttribute index = eachchannel.Attribute("Index");
                XAttribute settingParameter = eachchannel.Attribute("SettingParameter");
                int chIndex = int.Parse(index.Value);
                string str = settingParameter.Value;
                // For example, "P1-5" splits into {"1", "5"} and is stored as {1, 5}.
                string[] setSetting = settingParameter.Value.Split(new char[] { 'P', '-' }, StringSplitOptions.RemoveEmptyEntries);
                this.channelSettingParameters.Add(chIndex, new int[] { int.Parse(setSetting[0]), int.Parse(setSetting[1]) });
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here. A Name that matches no enum member throws
        /// ArgumentException.
        /// </summary>
        private void ParseDeviceDataTypesNode(XElement source)
        {
            foreach (XElement deviceDataType in source.Elements())
            {
                XAttribute name = deviceDataType.Attribute("Name");
                SolradexDeviceChannel.SolradexDeviceDataType devicedatatype = (SolradexDeviceChannel.SolradexDeviceDataType)Enum.Parse(typeof(SolradexDeviceChannel.SolradexDeviceDataType), name.Value);
                this.deviceDataTypes.Add(devicedatatype);
            }
        }

        private void ParseNormalItemsNode(XElement source)
        {
            foreach (XElement normal in source.Elements())
            {
                XAttribute name_cht = normal.Attribute("Name_CHT");
                XAttribute name_chs = normal.Attribute("Name_CHS");
                XAttribute name = normal.Attribute("Name");
                XAttribute monitorIndex = normal.Attribute("MonitorIndex");
                XAttribute scale = normal.Attribute("Scale");
                XAttribute unit = normal.Attribute("Unit");
                string sname_cht = name_cht.Value;
                string sname_chs = name_chs.Value;
                string sname = name.Value;
                int smonitorIndex = int.Parse(monitorIndex.Value);
                double scaleValue;
                // The en-US culture fixes '.' as the decimal separator, so "0.1" reads as 0.1
                // whatever the machine's culture is.
                if (!double.TryParse(scale.Value, NumberStyles.Float, new CultureInfo("en-US", false), out scaleValue))
                {
                    scaleValue = 0;
                }
                string sunit = unit.Value;
                this.normalItems.Add(new NormalItem(sname, sname_cht, sname_chs, smonitorIndex, sunit, scaleValue));
            }
        }

        /// <summary>
        /// Each child becomes one default channel group. Its own children become that group's
        /// channels, in document order.
        /// </summary>
        private void ParseQuickSettingsNode(XElement source)
        {
            foreach (XElement quickSettings in source.Elements())
            {
                XAttribute index = quickSettings.Attribute("Index");
                XAttribute name_cht = quickSettings.Attribute("Name_CHT");
                XAttribute name_chs = quickSettings.Attribute("Name_CHS");
                XAttribute name = quickSettings.Attribute("Name");
                int sindex = int.Parse(index.Value);
                string sname_cht = name_cht.Value;
                string sname_chs = name_chs.Value;
                string sname = name.Value;
                // Only this exact pair of Name and Name_CHT is rewritten. A group with the same
                // Name but a different Name_CHT keeps its spelling.
                if (sname == "Defalut_1" && sname_cht == "預設_1")
                {
                    sname = "Default_1";
                }
                var quickSettingItems = quickSettings.Elements();
                List<SolradexDeviceChannel> chs = new List<SolradexDeviceChannel>();
                foreach (var quickSettingItem in quickSettingItems)
                {
                    XAttribute itemIndex = quickSettingItem.Attribute("Index");
                    XAttribute isEable = quickSettingItem.Attribute("IsEnable");
                    XAttribute is32bit = quickSettingItem.Attribute("Is32bit");
                    XAttribute devicedatatype = quickSettingItem.Attribute("DeviceDataType");
                    XAttribute itemValue = quickSettingItem.Attribute("ItemValue");
                    XAttribute subItemValue = quickSettingItem.Attribute("SubItemValue");
                    XAttribute monitorIndex = quickSettingItem.Attribute("MonitorIndex");
                    int chIndex = int.Parse(itemIndex.Value);
                    // Only the exact text "1" counts as true. Any other value, including "true",
                    // gives false.
                    bool isEnable = (isEable.Value == "1") ? true : false;
                    bool is32BitEnable = (is32bit.Value == "1") ? true : false;
                    SolradexDeviceChannel.SolradexDeviceDataType type = (SolradexDeviceChannel.SolradexDeviceDataType)Enum.Parse(typeof(SolradexDeviceChannel.SolradexDeviceDataType), devicedatatype.Value);
                    int sitemValue = int.Parse(itemValue.Value);
                    // An empty SubItemValue becomes 0, but the attribute itself must exist or the
                    // Value access throws.
                    int ssubItemValue = (subItemValue.Value == "") ? 0 : int.Parse(subItemValue.Value);
                    // A missing or empty MonitorIndex becomes 0 instead of failing to parse.
                    int smonitorIndex = (monitorIndex == null || monitorIndex.Value == "") ? 0 : int.Parse(monitorIndex.Value);
                    // The channel name is the group name followed by the index, so group
                    // "Default_1" with index 3 gives "Default_13".
                    SolradexDeviceChannel asdchannel = new SolradexDeviceChannel(chIndex, sname + chIndex.ToString(), type, sitemValue, ssubItemValue);
                    asdchannel.IsEnable = isEnable;
                    // The capture length is 16 or 32 bits, the same two values that
                    // CaptureLengthList offers.
                    asdchannel.CaptureLength = is32BitEnable ? 32 : 16;
                    asdchannel.MonitorIndex = smonitorIndex;
                    chs.Add(asdchannel);
                }
                SolradexChannelGroup solradexChannelGroup = new SolradexChannelGroup(sname, sname_cht, sname_chs, SolradexChannelGroup.SolradexChannelGroupType.Default, chs, true);
                this.defaultChannelGroups.Add(solradexChannelGroup);
            }
        }

        private void ParseMonitorItemsNode(XElement source)
        {
            // MinIndex and MaxIndex are required and set MonitorMinIndex and MonitorMaxIndex. Each
            // child must carry Index, Name and Unit, or building its DdfMonitorItem throws.
            XAttribute minIndex = source.Attribute("MinIndex");
            XAttribute maxIndex = source.Attribute("MaxIndex");
            IEnumerable<XElement> monitorItems = source.Elements();
            this.MonitorMinIndex = int.Parse(minIndex.Value);
            this.MonitorMaxIndex = int.Parse(maxIndex.Value);
            List<DdfMonitorItem> monitorItemList = new List<DdfMonitorItem>();
            foreach (XElement monitorItem in monitorItems)
            {
                monitorItemList.Add(new DdfMonitorItem { Index = int.Parse(monitorItem.Attribute("Index").Value), Name = monitorItem.Attribute("Name").Value, Unit = monitorItem.Attribute("Unit").Value });
            }
        }

        /// <summary>
        /// Comes from the root RecordTime attribute.
        /// </summary>
        public int MaxMonitorSeconds { get; private set; }

        /// <summary>
        /// This section is optional. A missing section, a missing attribute or an empty value
        /// leaves UseArrayMinIndex, UseArrayMaxIndex and HasUserArray at 0, 0 and false.
        /// </summary>
        private void ParseUseArrayNode(XElement source)
        {
            if (source == null)
            {
                return;
            }

            XAttribute minIndex = source.Attribute("MinIndex");
            XAttribute maxIndex = source.Attribute("MaxIndex");
            if (minIndex == null || maxIndex == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(minIndex.Value) || string.IsNullOrEmpty(maxIndex.Value))
            {
                return;
            }

            int minValue;
            int maxValue = 0;
            // Each bound is set only if it parses. With MinIndex "0" and MaxIndex "x", the maximum
            // stays 0.
            if (int.TryParse(minIndex.Value, out minValue))
            {
                this.UseArrayMinIndex = minValue;
            }
            if (int.TryParse(maxIndex.Value, out maxValue))
            {
                this.UseArrayMaxIndex = maxValue;
            }
            // A user array counts as present only when the maximum index is above 0.
            this.HasUserArray = UseArrayMaxIndex > 0;
        }
        /// <summary>
        /// Throws for a channel index that ChannelSetting did not list. Otherwise the caller's
        /// reference is replaced with the stored array itself, so writing into it changes the
        /// stored pair.
        /// </summary>
        public void GetParameterToSetChannel(int channelIndex, ref int[] parameterId)
        {
            if (!this.channelSettingParameters.ContainsKey(channelIndex))
            {
                throw new Exception("沒有對應的Channel index");
            }
            parameterId = this.channelSettingParameters[channelIndex];
        }
        /// <summary>
        /// 取得示波器Normal項目的換算值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double GetNormalItemGain(int index)
        {
            // The search is linear and the first item whose NormalValue equals the index wins.
            // With no match, the gain is 1.
            double scale = 1;
            for (int i = 0; i < this.normalItems.Count(); i++)
            {
                if (this.normalItems[i].NormalValue == index)
                {
                    scale = this.normalItems[i].Scale;
                    break;
                }
            }
            return scale;
        }

        public string GetSamplingFrequencySettingValue(int samplingFrequency)
        {
            // Throws for any frequency that was not listed, including 0, because entries with
            // frequency 0 were skipped while parsing.
            if (!this.samplingFrequencySettingValues.ContainsKey(samplingFrequency))
            {
                throw new Exception("沒有對應的頻率");
            }
            return this.samplingFrequencySettingValues[samplingFrequency];
        }
        public long GetNormalItemSettingValue(int index)
        {
            long sIndex = index;
            // The mask 0xff7f keeps the low 16 bits except bit 7, and the result is tagged with
            // 0x10000000. For example, index 0x85 becomes 0x05, which gives 0x10000005.
            return (0x10000000 | (sIndex & 0xff7f));
        }

        public long GetParameterSettingValue(int groupId, int parameterID, int axisIndex)
        {
            long gid = groupId;
            long pid = parameterID;
            // Only the low byte of the parameter is kept, and the group fills the byte above it.
            // Group 1 with parameter 5 gives 0x100 + 5 + 0x20002000 = 0x20002105.
            pid = pid & 0xff;
            gid = gid << 8;
            return gid + pid + 0x20002000;
        }

        public long GetMonitorItemSettingValue(int index, int axisIndex)
        {
            long sIndex = index;
            // This uses the same encoding as GetNormalItemSettingValue, so a normal item and a
            // monitor item with equal indexes give the same value.
            return (0x10000000 | (sIndex & 0xff7f));
        }

        public long GetAddressSettingValue(int index)
        {
            long sindex = index;
            // Device types A3 and M take the address unchanged.
            if (solradexReosurce.DeviceTypeCode == Product.SolradexDeviceTypeCode.A3 || solradexReosurce.DeviceTypeCode == Product.SolradexDeviceTypeCode.M)
            {
                return sindex;
            }
            // The first test holds unless bits 28 to 31 are all ones, and the second needs some
            // bit from 16 to 27 set. For example, 0x00400000 passes both and becomes 0x007F8000.
            if ((~(sindex >> 28) & 0xF) != 0x0 && (sindex & 0xfff0000) != 0x0)
            {
                return sindex | 0x3f8000;
            }
            return sindex;

        }
        public long GetUserArraySettingValue(int index)
        {
            // Entries are two units apart from base 0xEF80, so index 3 gives 0xEF86. The 2L keeps
            // the multiplication in long arithmetic.
            return index * 2L + 0xEF80;
        }
        public long GetCANOpenSettingValue(int index, int sub)
        {
            long sindex = index;
            long ssub = sub;
            ssub = ssub << 16;
            // The subindex goes in bits 16 and up above the index. Index 0x6041 with sub 1 gives
            // 0x20016041.
            return sindex + ssub + 0x20000000;
        }

        public int GetHidenItemSettingValue(int index)
        {
            // This matches GetNormalItemSettingValue but is computed as int. The masked index plus
            // 0x10000000 always fits in an int.
            return (0x10000000 | (index & 0xff7f));
        }

        public IEnumerable<int> SamplingFrequencyList
        {
            get
            {
                // This is the set of frequencies accepted by GetSamplingFrequencySettingValue.
                return this.samplingFrequencySettingValues.Keys;
            }
        }

        public IEnumerable<NormalItem> NormalItems
        {
            get
            {
                // Returns the stored list itself rather than a copy.
                return this.normalItems;
            }
        }

        public IEnumerable<SolradexDeviceChannel.SolradexDeviceDataType> DeviceDataTypes
        {
            get
            {
                return this.deviceDataTypes;
            }
        }

        public Dictionary<int, IEnumerable<int>> ParameterItems
        {
            get
            {
                // Built once on first access and reused after that. Group ids such as "P1" lose
                // their first character, and only ids whose remainder parses as an int become
                // keys.
                if (this.parameterItems == null)
                {
                    int temp;
                    this.parameterItems = new Dictionary<int, IEnumerable<int>>();
                    List<String> groupIdList = this.solradexReosurce.ParameterUnit.GetGroupIdList();
                    //Since group List is similar to: "P1", "P2", "P3",... so the prefix "P" need to be removed in order to get pure num before using LINQ;
                    IEnumerable<int> groupIndexList =
                         groupIdList.Where(s => int.TryParse(s.Remove(0, 1), out temp))
                        .Select(s => int.Parse(s.Remove(0, 1)));
                    for (int i = 0; i < groupIndexList.Count(); i++)
                    {
                        parameterItems.Add(groupIndexList.ElementAt(i),
                                              this.solradexReosurce.ParameterUnit.GetParametersIdbyGroupId(groupIdList[i])
                                                  .Select(s => int.Parse(s.Remove(0, 3))));
                    }
                }
                return this.parameterItems;
            }
        }

        public List<SolradexChannelGroup> DefaultChannelGroups
        {
            get
            {
                // Returns the live list, so changes made by a caller affect this instance.
                return this.defaultChannelGroups;
            }
        }

        /// <summary>
        /// Comes from the root ChannelNumber attribute.
        /// </summary>
        public int ChannelNumber { get; private set; }

        public bool HasUserArray { get; private set; }

        public IEnumerable<int> CaptureLengthList
        {
            get
            {
                // Builds a new list on each call, so callers may change it freely.
                return new List<int> { 16, 32 };
            }
        }

        public string MonitorAddress { get; private set; }

        /// <summary>
        /// Upper bound from the Monitor section's MaxIndex attribute.
        /// </summary>
        public int MonitorMaxIndex { get; private set; }

        public int MonitorMinIndex { get; private set; }

        public int UseArrayMaxIndex { get; private set; }

        public int UseArrayMinIndex { get; private set; }

        /// <summary>
        /// The group part of SamplingFrequencySetting's "P{group}-{item}" text.
        /// </summary>
        public int SamplingFrequencyParameterGroupNum { get; private set; }

        public int SamplingFrequencyParameterItemNum { get; private set; }

        public int AuxiliaryFunctionParameterGroupNum { get; private set; }

        public int AuxiliaryFunctionParameterItemNum { get; private set; }

        /// <summary>
        /// Either taken from ParamDefValue or "7" when the AuxiliaryFunction section is absent.
        /// </summary>
        public string AuxiliaryFunctionParameterDisableScopeAutoStopValue { get; private set; }

        public string AuxiliaryFunctionParameterEnableScopeAutoStopValue { get; private set; }


        #endregion
        #endregion

    }
}
