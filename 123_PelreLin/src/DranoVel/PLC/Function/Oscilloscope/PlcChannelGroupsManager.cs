/*
 * Keeps a named set of oscilloscope channel groups, each of which can be paired with tracer data
 * or with logger data. The constructor used decides which of the two data dictionaries exists, and
 * later methods check those dictionaries for null to stay in that mode. Construction, Initialize
 * and both load methods first fill the set with the default groups for the device id and firmware.
 * Those defaults come from a static cache shared by all managers or, on first use, from the
 * oscilloscope information. Add, Modify and the GetChannelGroup lookups pass XML-rebuilt copies
 * rather than stored objects. The whole set, defaults included, is saved as ChannelGroup elements
 * and loaded back over the defaults.
 */
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 追蹤器群組管理器的類別。
    /// </summary>
    public class PlcChannelGroupsManager
    {
        /// <summary>追蹤器群組管理器的XML元素名稱。</summary>
        public const string CHANNELGROUPS_XML_NODE_NAME = "ChannelGroups";

        /// <summary>設備的所有追蹤器群組預設值。</summary>
        private static Dictionary<PlcDeviceTypeCode, Dictionary<string, Dictionary<string, PlcChannelGroup>>> defaultPlcChannelGroups = new Dictionary<PlcDeviceTypeCode, Dictionary<string, Dictionary<string, PlcChannelGroup>>>();

        /// <summary>追蹤器群組管理器的追蹤器群組字典。</summary>
        private Dictionary<string, PlcChannelGroup> channelGroups;

        /// <summary>追蹤器群組管理器的追蹤器資料儲存字典。</summary>
        private Dictionary<string, PlcTracerData> tracerDataList;

        /// <summary>追蹤器群組管理器的預設追蹤器資料。</summary>
        private PlcTracerData defaultTracerData;

        /// <summary>數組管理器的追蹤數據字典。</summary>
        private Dictionary<string, PlcLoggerData> loggerDataList;

        /// <summary>數組管理器的默認追蹤數據。</summary>
        private PlcLoggerData defaultLoggerData;

        /// <summary>追蹤器群組管理器的示波器資訊。</summary>
        private PlcOscilloscopeInformation oscilloscopeInformation;

        /// <summary>檢查地址。</summary>
        private Func<string, bool> checkaddress;

        /// <summary>
        /// 初始化 <see cref="PlcChannelGroupsManager"/> 類別的新執行個體。
        /// </summary>
        public PlcChannelGroupsManager(PlcOscilloscopeInformation oscilloscopeInformation, PlcTracerData defaultTracerData, Func<string, bool> checkaddress)
        {
            // Only this constructor creates tracerDataList and leaves loggerDataList null, which
            // puts the manager in tracer mode for all the null checks.
            this.channelGroups = new Dictionary<string, PlcChannelGroup>();
            this.tracerDataList = new Dictionary<string, PlcTracerData>();
            this.oscilloscopeInformation = oscilloscopeInformation;
            this.checkaddress = checkaddress;
            this.defaultTracerData = defaultTracerData;
            // This call must come after defaultTracerData is set, because each default group is
            // paired with that data object.
            GetDefaultChannelGroups();
        }

        /// <summary>
        /// 初始化 <see cref="PlcChannelGroupsManager"/> 類別的新執行個體。
        /// </summary>
        public PlcChannelGroupsManager(PlcOscilloscopeInformation oscilloscopeInformation, PlcLoggerData defaultLoggerData, Func<string, bool> checkaddress)
        {
            this.channelGroups = new Dictionary<string, PlcChannelGroup>();
            // This is the logger-mode counterpart: only loggerDataList is created, so the tracer
            // overloads need the other constructor.
            this.loggerDataList = new Dictionary<string, PlcLoggerData>();
            this.oscilloscopeInformation = oscilloscopeInformation;
            this.checkaddress = checkaddress;
            this.defaultLoggerData = defaultLoggerData;
            // The same ordering applies here: defaultLoggerData is paired with each default group
            // as it is added.
            GetDefaultChannelGroups();
        }

        /// <summary>
        /// 初始化 <see cref="PlcChannelGroupsManager"/> 類別的新執行個體。
        /// </summary>
        public PlcChannelGroupsManager(PlcOscilloscopeInformation oscilloscopeInformation)
        {
            // No data dictionary is created, so groups are kept without any tracer or logger data.
            this.channelGroups = new Dictionary<string, PlcChannelGroup>();
            this.oscilloscopeInformation = oscilloscopeInformation;
            GetDefaultChannelGroups();
        }

        /// <summary>
        /// 獲取追蹤器群組。
        /// </summary>
        public IEnumerable<PlcChannelGroup> ChannelGroups
        {
            // Returns the live dictionary values, not copies, so changes to these objects change
            // the stored groups.
            get { return this.channelGroups.Values; }
        }

        /// <summary>
        /// 是否包含該追蹤器群組。
        /// </summary>
        public bool ContainChannelGroup(string name)
        {
            return this.channelGroups.ContainsKey(name);
        }

        /// <summary>
        /// 獲取未使用的自訂群組名稱。
        /// </summary>
        public string GetUnusedGroupName()
        {
            // Finds the lowest free Customer suffix. With Customer1 and Customer3 present, 1 is
            // taken and 2 is free, so Customer2 is returned. Gaps are reused.
            int index = 1;
            for (; this.channelGroups.ContainsKey("Customer" + index); index++)
            { }
            return "Customer" + index;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(string name, out PlcTracerData tracerData)
        {
            // The name must exist in both the group and tracer dictionaries; a group without
            // tracer data gives null for both outputs. Tracer mode is required, because
            // tracerDataList is read directly.
            if (!this.channelGroups.ContainsKey(name) || !this.tracerDataList.ContainsKey(name))
            {
                tracerData = null;
                return null;
            }
            PlcChannelGroup group = this.channelGroups[name];
            PlcTracerData data = this.tracerDataList[name];

            // Both outputs are XML-rebuilt copies, not the stored objects, so changes reach the
            // manager only through Modify. The tracer copy is rebuilt with the manager's address
            // check.
            PlcChannelGroup result = CloneChannelGroup(group);
            tracerData = CloneTracerData(data, checkaddress);
            return result;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(string name, out PlcLoggerData loggerData)
        {
            if (!this.channelGroups.ContainsKey(name) || !this.loggerDataList.ContainsKey(name))
            {
                loggerData = null;
                return null;
            }
            PlcChannelGroup group = this.channelGroups[name];
            PlcLoggerData data = this.loggerDataList[name];

            PlcChannelGroup result = CloneChannelGroup(group);
            // The logger data copy takes no address check.
            loggerData = CloneLoggerData(data);
            return result;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(string name)
        {
            if (!this.channelGroups.ContainsKey(name))
            {
                return null;
            }
            PlcChannelGroup group = this.channelGroups[name];
            PlcChannelGroup result = CloneChannelGroup(group);
            return result;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(int index, out PlcTracerData tracerData)
        {
            // Position follows the enumeration order of the dictionary's Values. The index must
            // also be below the tracer count, and the tracer data is then fetched by the group's
            // name, not by position.
            if (index < 0 || index >= this.channelGroups.Count || index >= this.tracerDataList.Count)
            {
                tracerData = null;
                return null;
            }
            PlcChannelGroup group = this.channelGroups.Values.ElementAt(index);
            PlcChannelGroup result = CloneChannelGroup(group);

            PlcTracerData data = this.tracerDataList[group.Name];
            tracerData = CloneTracerData(data, checkaddress);
            return result;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(int index, out PlcLoggerData loggerData)
        {
            // The same bounds rule applies, using the logger dictionary's count.
            if (index < 0 || index >= this.channelGroups.Count || index >= this.loggerDataList.Count)
            {
                loggerData = null;
                return null;
            }
            PlcChannelGroup group = this.channelGroups.Values.ElementAt(index);
            PlcChannelGroup result = CloneChannelGroup(group);

            PlcLoggerData data = this.loggerDataList[group.Name];
            loggerData = CloneLoggerData(data);
            return result;
        }

        /// <summary>
        /// 獲取一個追蹤器群組數據，可能為空。
        /// </summary>
        public PlcChannelGroup GetChannelGroup(int index)
        {
            // Only the group count bounds the index here.
            if (index < 0 || index >= this.channelGroups.Count)
            {
                return null;
            }
            PlcChannelGroup group = this.channelGroups.Values.ElementAt(index);
            PlcChannelGroup result = CloneChannelGroup(group);
            return result;
        }

        /// <summary>
        /// 將追蹤器群組以及追蹤器數據加入管理器中。
        /// </summary>
        public void Add(PlcChannelGroup channelGroup, PlcTracerData tracerData)
        {
            // Rejects null input and any name already present, including a default group's name;
            // nothing is stored when either check throws.
            if (channelGroup == null || tracerData == null)
            {
                throw new Exception("該物件為空");
            }
            if (this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("Name屬性重複");
            }

            // The manager stores XML-rebuilt copies rather than the caller's objects, each keyed
            // by the group's Name.
            PlcChannelGroup group = CloneChannelGroup(channelGroup);
            this.channelGroups.Add(group.Name, group);

            PlcTracerData data = CloneTracerData(tracerData, checkaddress);
            this.tracerDataList.Add(group.Name, data);
        }

        /// <summary>
        /// 將追蹤器群組以及追蹤器數據加入管理器中。
        /// </summary>
        public void Add(PlcChannelGroup channelGroup, PlcLoggerData loggerData)
        {
            if (channelGroup == null || loggerData == null)
            {
                throw new Exception("該物件為空");
            }
            if (this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("Name屬性重複");
            }

            PlcChannelGroup group = CloneChannelGroup(channelGroup);
            this.channelGroups.Add(group.Name, group);

            PlcLoggerData data = CloneLoggerData(loggerData);
            this.loggerDataList.Add(group.Name, data);
        }

        /// <summary>
        /// 將追蹤器群組以及追蹤器數據加入管理器中。
        /// </summary>
        public void Add(PlcChannelGroup channelGroup)
        {
            if (channelGroup == null)
            {
                throw new Exception("該物件為空");
            }
            if (this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("Name屬性重複");
            }

            PlcChannelGroup group = CloneChannelGroup(channelGroup);
            this.channelGroups.Add(group.Name, group);
        }

        /// <summary>
        /// 根據名稱將追蹤器群組以及追蹤器數據從管理器中移除。
        /// </summary>
        public void Remove(string name)
        {
            // Unknown names throw. A known name is also removed from whichever data dictionary
            // exists, which keeps group and data paired. Defaults can be removed too, until the
            // next reset restores them.
            if (!this.channelGroups.ContainsKey(name))
            {
                throw new Exception("無此名稱");
            }
            this.channelGroups.Remove(name);
            if (this.tracerDataList != null)
            {
                this.tracerDataList.Remove(name);
            }
            if (this.loggerDataList != null)
            {
                this.loggerDataList.Remove(name);
            }
        }

        /// <summary>
        /// 將指定的追蹤器群組與追蹤器數據修改。
        /// </summary>
        public void Modify(PlcChannelGroup channelGroup, PlcTracerData tracerData)
        {
            // The group's Name is the key, so Modify replaces an existing entry and cannot rename
            // one; a name not yet stored throws instead of being added.
            if (channelGroup == null || tracerData == null)
            {
                throw new Exception("輸入為空");
            }
            if (!this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("容器中不存在該模組");
            }

            this.channelGroups[channelGroup.Name] = CloneChannelGroup(channelGroup);
            // Assigning through the indexer adds the tracer entry if the name had none, which
            // keeps the pair complete.
            this.tracerDataList[channelGroup.Name] = CloneTracerData(tracerData, checkaddress);
        }

        /// <summary>
        /// 將指定的追蹤器群組與追蹤器數據修改。
        /// </summary>
        public void Modify(PlcChannelGroup channelGroup, PlcLoggerData loggerData)
        {
            if (channelGroup == null || loggerData == null)
            {
                throw new Exception("輸入為空");
            }
            if (!this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("容器中不存在該模組");
            }

            this.channelGroups[channelGroup.Name] = CloneChannelGroup(channelGroup);
            this.loggerDataList[channelGroup.Name] = CloneLoggerData(loggerData);
        }

        /// <summary>
        /// 將指定的追蹤器群組與追蹤器數據修改。
        /// </summary>
        public void Modify(PlcChannelGroup channelGroup)
        {
            if (channelGroup == null)
            {
                throw new Exception("輸入為空");
            }
            if (!this.channelGroups.ContainsKey(channelGroup.Name))
            {
                throw new Exception("容器中不存在該模組");
            }

            this.channelGroups[channelGroup.Name] = CloneChannelGroup(channelGroup);
        }

        /// <summary>
        /// 複製(傳入參數實體追蹤器的群組)
        /// </summary>
        public static PlcChannelGroup CloneChannelGroup(PlcChannelGroup channelGroup)
        {
            // Copies the group by writing it into a scratch element and parsing that back into a
            // new object. The list of unsupported channels from the parse is discarded here.
            XElement copyXml = new XElement("copyData");
            channelGroup.AppendXml(copyXml);

            List<PlcDeviceChannel> notSupportedItems;
            PlcChannelGroup result = PlcChannelGroup.ParseXml(copyXml, out notSupportedItems);
            return result;
        }

        /// <summary>
        /// 複製(傳入參數實體追蹤器的數據)
        /// </summary>
        public static PlcTracerData CloneTracerData(PlcTracerData tracerData, Func<string, bool> checkAddress = null)
        {
            XElement copyXml = new XElement("copyData");
            tracerData.AppendXml(copyXml);

            // The original is passed to ParseXml along with its own XML, and the optional address
            // check is forwarded; with the default null, no check function is given.
            PlcTracerData result = PlcTracerData.ParseXml(copyXml, tracerData, checkAddress);
            return result;
        }

        /// <summary>
        /// 複製(傳入參數實體拷貝追蹤數據)
        /// </summary>
        public static PlcLoggerData CloneLoggerData(PlcLoggerData loggerData)
        {
            XElement copyXml = new XElement("copyData");
            loggerData.AppendXml(copyXml);

            // Logger data uses the same XML round trip, with the original passed as the parse's
            // source data.
            PlcLoggerData result = PlcLoggerData.ParseXml(copyXml, loggerData);
            return result;
        }

        /// <summary>
        /// 初始化追蹤器群組。
        /// </summary>
        public void Initialize()
        {
            // Resets the set to its defaults, so custom groups and their data are discarded.
            if (this.channelGroups != null)
            {
                this.channelGroups.Clear();
            }
            this.channelGroups = new Dictionary<string, PlcChannelGroup>();

            // A data dictionary is recreated only if it already exists, so the manager keeps the
            // mode its constructor chose.
            if (this.tracerDataList != null)
            {
                this.tracerDataList.Clear();
                this.tracerDataList = new Dictionary<string, PlcTracerData>();
            }

            if (this.loggerDataList != null)
            {
                this.loggerDataList.Clear();
                this.loggerDataList = new Dictionary<string, PlcLoggerData>();
            }

            // Refills the defaults, each paired with the default data object.
            GetDefaultChannelGroups();
        }

        /// <summary>
        /// 獲取預設的追蹤器群組。
        /// </summary>
        private void GetDefaultChannelGroups()
        {
            // A cache hit needs both the device id and its firmware key. The cached group
            // instances themselves are added, not copies, so every manager for the same id and
            // firmware shares them.
            if (defaultPlcChannelGroups.ContainsKey(oscilloscopeInformation.Id) && defaultPlcChannelGroups[oscilloscopeInformation.Id].ContainsKey(oscilloscopeInformation.Firmware))
            {
                foreach (KeyValuePair<string, PlcChannelGroup> group in defaultPlcChannelGroups[oscilloscopeInformation.Id][oscilloscopeInformation.Firmware])
                {
                    this.channelGroups.Add(group.Key, group.Value);

                    // Every default group gets the same default data instance rather than its own.
                    if (this.tracerDataList != null)
                    {
                        this.tracerDataList.Add(group.Key, this.defaultTracerData);
                    }

                    if (this.loggerDataList != null)
                    {
                        this.loggerDataList.Add(group.Key, this.defaultLoggerData);
                    }
                }
                return;
            }

            // This local dictionary is separate from the field of the same name and collects the
            // groups to cache for this id and firmware.
            Dictionary<string, PlcChannelGroup> channelGroups = new Dictionary<string, PlcChannelGroup>();
            // On a cache miss the groups come from the oscilloscope information and go into this
            // manager and the cache as the same instances. A repeated name in DefaultChannelGroups
            // would make Add throw.
            foreach (PlcChannelGroup channelGroup in oscilloscopeInformation.DefaultChannelGroups)
            {
                this.channelGroups.Add(channelGroup.Name, channelGroup);
                if (this.tracerDataList != null)
                {
                    this.tracerDataList.Add(channelGroup.Name, this.defaultTracerData);
                }
                if (this.loggerDataList != null)
                {
                    this.loggerDataList.Add(channelGroup.Name, this.defaultLoggerData);
                }
                channelGroups.Add(channelGroup.Name, channelGroup);
            }
            // Reaching this point means the firmware is not cached yet; if the id is known, only
            // the firmware level is added.
            if (defaultPlcChannelGroups.ContainsKey(oscilloscopeInformation.Id))
            {
                defaultPlcChannelGroups[oscilloscopeInformation.Id].Add(oscilloscopeInformation.Firmware, channelGroups);
                return;
            }
            // Neither the id nor the firmware is cached, so both levels are built.
            Dictionary<string, Dictionary<string, PlcChannelGroup>> firmwareChannelGroups = new Dictionary<string, Dictionary<string, PlcChannelGroup>>();
            firmwareChannelGroups.Add(oscilloscopeInformation.Firmware, channelGroups);
            // An id already cached under another firmware gains only the firmware level above,
            // because only that level is missing in that case.
            defaultPlcChannelGroups.Add(oscilloscopeInformation.Id, firmwareChannelGroups);
        }

        /// <summary>
        /// 增加自訂追蹤器群組XML至檔案。
        /// </summary>
        public void AppendXmlCustomizeGroup(XElement source)
        {
            // Writes every group, defaults included, as one ChannelGroup element each, in
            // dictionary enumeration order.
            foreach (KeyValuePair<string, PlcChannelGroup> channelGroup in this.channelGroups)
            {
                XElement element = new XElement("ChannelGroup");
                channelGroup.Value.AppendXml(element);

                // Data goes inside its group's element, under TracerData or LoggerData, and only
                // for the dictionary that exists in this mode. LoadXmlCustomizeGroup reads this
                // same layout.
                if (this.tracerDataList != null && this.tracerDataList.ContainsKey(channelGroup.Value.Name))
                {
                    XElement dataEle = new XElement("TracerData");
                    this.tracerDataList[channelGroup.Value.Name].AppendXml(dataEle);
                    element.Add(dataEle);
                }

                if (this.loggerDataList != null && this.loggerDataList.ContainsKey(channelGroup.Value.Name))
                {
                    XElement dataEle = new XElement("LoggerData");
                    this.loggerDataList[channelGroup.Value.Name].AppendXml(dataEle);
                    element.Add(dataEle);
                }

                source.Add(element);
            }
        }

        /// <summary>
        /// 根據XML檔案，增加自訂追蹤器群組。
        /// </summary>
        public void LoadXmlCustomizeGroup(XElement source)
        {
            #region 初始化
            // This is the same reset as Initialize, so loading replaces all custom groups rather
            // than merging with them.
            if (this.channelGroups != null)
            {
                this.channelGroups.Clear();
            }
            this.channelGroups = new Dictionary<string, PlcChannelGroup>(); //默認再加上自訂

            if (this.tracerDataList != null)
            {
                this.tracerDataList.Clear();
                this.tracerDataList = new Dictionary<string, PlcTracerData>();
            }

            if (this.loggerDataList != null)
            {
                this.loggerDataList.Clear();
                this.loggerDataList = new Dictionary<string, PlcLoggerData>(); //默認再加上自訂
            }

            GetDefaultChannelGroups();
            #endregion

            // Elements does not return null, so a source with no ChannelGroup children leaves only
            // the defaults.
            IEnumerable<XElement> channelGroupEles = source.Elements("ChannelGroup"); //剖析xml中ChannelGroup元素
            if (channelGroupEles != null)
            {
                foreach (XElement element in channelGroupEles)
                {
                    List<PlcDeviceChannel> notSupportedItems;
                    // A group is kept even when the parse reports channels the device cannot
                    // support. Each such channel becomes a warning that names its path and data
                    // type.
                    PlcChannelGroup channelGroup = PlcChannelGroup.ParseXml(element, out notSupportedItems);  //剖析xml全部內容
                    channelGroup.UpdateShowAddress(checkaddress);

                    foreach (var item in notSupportedItems)
                    {
                        string strItemName = item.VariableItem.TotalPath + " => " + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED") + " " + item.VariableItem.DataTypeText + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Monitor");
                        string strFilePath = this.oscilloscopeInformation.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_TRACER");

                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.CheckResult, ErrorListItemType.Warning, strItemName, UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_TRACER"), strFilePath, string.Empty);
                    }
                    // The check-result list is shown once for each parsed group, whether or not
                    // warnings were added.
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CheckResult);

                    // A saved group whose name matches a default replaces that group's definition
                    // and keeps its existing data entry. A new name first gets the default data,
                    // so the override below finds a key.
                    if (this.channelGroups.ContainsKey(channelGroup.Name))
                    {
                        this.channelGroups[channelGroup.Name] = channelGroup;
                    }
                    else
                    {
                        this.channelGroups.Add(channelGroup.Name, channelGroup);
                        if (this.tracerDataList != null)
                        {
                            this.tracerDataList.Add(channelGroup.Name, this.defaultTracerData);
                        }
                        if (this.loggerDataList != null)
                        {
                            this.loggerDataList.Add(channelGroup.Name, this.defaultLoggerData);
                        }
                    }

                    if (this.tracerDataList != null)
                    {
                        PlcTracerData tracerData = null;
                        XElement tracerDataElement = element.Element("TracerData");
                        if (tracerDataElement != null)
                        {
                            // Saved tracer data is parsed without an address check, unlike the
                            // group, whose shown addresses were updated with the manager's check.
                            tracerData = PlcTracerData.ParseXml(tracerDataElement, this.defaultTracerData, null);
                        }
                        // With no TracerData element, the default data stays in place for this
                        // group.
                        if (tracerData != null && this.tracerDataList.ContainsKey(channelGroup.Name))
                        {
                            this.tracerDataList[channelGroup.Name] = tracerData;
                        }
                    }

                    if (this.loggerDataList != null)
                    {
                        PlcLoggerData loggerData = null;
                        XElement loggerDataElement = element.Element("LoggerData");
                        if (loggerDataElement != null)
                        {
                            // Logger data follows the same override rule.
                            loggerData = PlcLoggerData.ParseXml(loggerDataElement, this.defaultLoggerData);
                        }
                        if (loggerData != null && this.loggerDataList.ContainsKey(channelGroup.Name))
                        {
                            this.loggerDataList[channelGroup.Name] = loggerData;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根據ProjectFile，增加自訂追蹤器群組。
        /// </summary>
        public void LoadProjectStructureCustomizeGroup(List<Project_ChannelGroup> projectChannelGroups, Func<string, bool> checkAddress = null)
        {
            #region 初始化
            // Same reset as in the XML load, so the project list alone defines the custom groups.
            if (this.channelGroups != null)
            {
                this.channelGroups.Clear();
            }
            this.channelGroups = new Dictionary<string, PlcChannelGroup>(); //默認再加上自訂

            if (this.tracerDataList != null)
            {
                this.tracerDataList.Clear();
                this.tracerDataList = new Dictionary<string, PlcTracerData>();
            }

            if (this.loggerDataList != null)
            {
                this.loggerDataList.Clear();
                this.loggerDataList = new Dictionary<string, PlcLoggerData>(); //默認再加上自訂
            }

            GetDefaultChannelGroups();
            #endregion

            foreach (Project_ChannelGroup channelGroup in projectChannelGroups)
            {
                List<PlcDeviceChannel> notSupportedItems;

                PlcChannelGroup newchannelGroup;

                // Unsupported channels are reported as warnings, just as in the XML load.
                newchannelGroup = PlcChannelGroup.LoadProjectStructure(channelGroup, out notSupportedItems);
                // The group uses the field checkaddress, while the tracer data below uses the
                // checkAddress argument, which defaults to null.
                newchannelGroup.UpdateShowAddress(checkaddress);


                foreach (var item in notSupportedItems)
                {
                    string strItemName = item.VariableItem.TotalPath + " => " + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED") + " " + item.VariableItem.DataTypeText + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Monitor");
                    string strFilePath = this.oscilloscopeInformation.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_TRACER");
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.CheckResult, ErrorListItemType.Warning, strItemName, UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_TRACER"), strFilePath, string.Empty);
                }
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CheckResult);

                // Same replace-or-add rule as the XML load.
                if (this.channelGroups.ContainsKey(newchannelGroup.Name))
                {
                    this.channelGroups[newchannelGroup.Name] = newchannelGroup;
                }
                else
                {
                    this.channelGroups.Add(newchannelGroup.Name, newchannelGroup);

                    if (this.tracerDataList != null)
                    {
                        this.tracerDataList.Add(newchannelGroup.Name, this.defaultTracerData);
                    }

                    if (this.loggerDataList != null)
                    {
                        this.loggerDataList.Add(newchannelGroup.Name, this.defaultLoggerData);
                    }
                }

                if (this.tracerDataList != null)
                {
                    PlcTracerData tracerData = null;
                    if (channelGroup.ProjectTracerData != null)
                    {
                        // Only groups whose project entry has tracer data override the default.
                        tracerData = PlcTracerData.LoadProjectStructure(channelGroup.ProjectTracerData, this.defaultTracerData, checkAddress);
                    }
                    if (tracerData != null && this.tracerDataList.ContainsKey(newchannelGroup.Name))
                    {
                        this.tracerDataList[newchannelGroup.Name] = tracerData;
                    }
                }

                if (this.loggerDataList != null)
                {
                    PlcLoggerData loggerData = null;
                    if (channelGroup.ProjectLoggerData != null)
                    {
                        loggerData = PlcLoggerData.LoadProjectStructure(channelGroup.ProjectLoggerData, this.defaultLoggerData);
                    }
                    if (loggerData != null && this.loggerDataList.ContainsKey(newchannelGroup.Name))
                    {
                        this.loggerDataList[newchannelGroup.Name] = loggerData;
                    }
                }
            }
        }

        /// <summary>
        /// 獲得自訂追蹤器群組設定。
        /// </summary>
        public Project_TracerData GetLatestTracerDataProjectStructure(Project_ChannelGroup project_ChannelGroup)
        {
            Project_TracerData tracerData = new Project_TracerData();
            // Matches the key exactly and case-sensitively. With no match, FirstOrDefault gives a
            // default pair whose Value is null, so an empty Project_TracerData is returned. Tracer
            // mode is required.
            PlcTracerData data = this.tracerDataList.Where(s => string.Equals(s.Key, project_ChannelGroup.Name)).FirstOrDefault().Value;
            if (data != null)
            {
                tracerData = data.GetLatestProjectStructure(data);
            }
            return tracerData;
        }

        /// <summary>
        /// 獲取自訂追蹤狀態設定。
        /// </summary>
        public Project_LoggerData GetLatestLoggerDataProjectStructure(Project_ChannelGroup project_ChannelGroup)
        {
            Project_LoggerData tracerData = new Project_LoggerData();
            // This is the logger counterpart, with the same no-match result; logger mode is
            // required.
            PlcLoggerData data = this.loggerDataList.Where(s => string.Equals(s.Key, project_ChannelGroup.Name)).FirstOrDefault().Value;
            if (data != null)
            {
                tracerData = data.GetLatestProjectStructure(data);
            }
            return tracerData;
        }
    }
}
