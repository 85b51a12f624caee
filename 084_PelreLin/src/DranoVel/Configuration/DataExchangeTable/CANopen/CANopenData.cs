/*
 * Keeps the data exchange settings for one CANopen slave and turns the slave's enabled PDO
 * mappings into rows mapped to registers. Each row can be backed by a global variable (a "tag") in
 * the CANopen global variable worksheet. SetDefaultConfig prepares default registers, reads the
 * slave's enable flag, raises CANopenDataChangedEvent and then restores tag mode from tag names
 * saved on the slave's mappings. SetPdoMappingTable builds a display list and a tag list for each
 * direction, replaces the variables of the previous tag list and copies tag names back to the
 * slave. ModifyTag keeps rows, slave mappings and worksheet variables in step when a row's tag
 * name changes, and Clone copies the settings by reflection.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Project.Instance;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product;
using System.IO;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Utility.Function;
using System.Xml.Serialization;
using PelreLin.DranoVel.Product.DDF;
using Path = System.IO.Path;
using System.Windows.Controls;
using System.Globalization;
using PelreLin.DranoVel.DevExpressExtension;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// Read direction uses the slave's TxPdos, the TxPdo lists and the TxVar prefix. Write
    /// direction uses RxPdos, the RxPdo lists and the RxVar prefix.
    /// </summary>
    public class CANopenData : CommonData, ICommonData, IEditableObject, ICloneable, INetworkFileInfo
    {
        public CANopenData()
        {
            // Each instance gets its own view factory. Its IsDisplayedWithTag and
            // IsDisplayedWithNoTag flags are switched whenever tag mode changes.
            CANopenTableViewFactory = new CANopenTableViewFactory();
            // -1 is the starting value of both virtual device indexes until a caller assigns one.
            InIndex = -1;
            OutIndex = -1;
        }

        #region Properties
        /// <summary>
        /// Virtual device input
        /// </summary>
        public int InIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Virtual device output
        /// </summary>
        public int OutIndex
        {
            get;
            set;
        }

        /// <summary>
        /// True only while SetDefaultConfig raises CANopenDataChangedEvent for a non-sync load.
        /// While it is true, AssignPdoAddress copies the tag names saved on the slave's mappings
        /// into new rows instead of leaving them empty.
        /// </summary>
        public bool LoadingProject
        {
            get;
            private set;
        }
        /// <summary>
        /// Read through the UI framework manager on every access, so the warnings from
        /// IsTagEditable and IsEnableEditable go to that manager's error list.
        /// </summary>
        public IErrorListManager ErrorListManager
        {
            get
            {
                return UIFrameworkManager.ErrorListManager;
            }
        }

        internal string SlaveEdsName { get; set; }

        public CANopenSlave CANopenSlaveInfo { get; set; }

        /// <summary>
        ///  Global VarManager
        /// </summary>
        public GlobalVarManager GlobalVarManager
        {
            get;
            set;
        }

        /// <summary>
        /// Prefixes for generated tag names: TxVar for read (TxPdo) rows and RxVar for write
        /// (RxPdo) rows. A number is added to make them unique.
        /// </summary>
        public string TxVar { get { return "TxVar"; } }
        public string RxVar { get { return "RxVar"; } }

        public CANopenTableViewFactory CANopenTableViewFactory
        {
            get
            {
                return GetProperty(() => CANopenTableViewFactory);
            }
            set
            {
                SetProperty(() => CANopenTableViewFactory, value);
            }
        }

        /// <summary>
        /// 是否使用 Tag.
        /// </summary>
        public bool IsTagEnable
        {
            get { return GetProperty(() => IsTagEnable); }
            set
            {
                // SetProperty is reached only when the value actually changes, so setting the
                // current value again does nothing.
                if (value != IsTagEnable)
                {
                    SetProperty(() => IsTagEnable, value);
                }
            }
        }
        /// <summary>
        ///  Node ID.
        /// </summary>
        public uint StationAddress
        {
            get { return GetProperty(() => StationAddress); }
            set { SetProperty(() => StationAddress, value); }
        }

        /// <summary>
        /// Display rows built with IsDisplayHighLowByte set. ModifyTag looks rows up here by
        /// address plus an _L or _H suffix.
        /// </summary>
        public ObservableCollection<DeviceMappingTable> TxPdoDataList
        {
            get { return GetProperty(() => TxPdoDataList); }
            set { SetProperty(() => TxPdoDataList, value); }
        }

        public DeviceMappingTable SelectedTxPdoData
        {
            get { return GetProperty(() => SelectedTxPdoData); }
            set { SetProperty(() => SelectedTxPdoData, value); }
        }

        public ObservableCollection<DeviceMappingTable> RxPdoDataList
        {
            get { return GetProperty(() => RxPdoDataList); }
            set { SetProperty(() => RxPdoDataList, value); }
        }

        public DeviceMappingTable SelectedRxPdoData
        {
            get { return GetProperty(() => SelectedRxPdoData); }
            set { SetProperty(() => SelectedRxPdoData, value); }
        }

        /// <summary>
        /// Tag rows built from the same PDOs without high/low display. Each row's TagName names a
        /// variable in the CANopen global variable worksheet while tag mode is on.
        /// </summary>
        public ObservableCollection<DeviceMappingTable> TxPdoDataListForTag
        {
            get { return GetProperty(() => TxPdoDataListForTag); }
            set { SetProperty(() => TxPdoDataListForTag, value); }
        }

        public DeviceMappingTable SelectedTxPdoDataForTag
        {
            get { return GetProperty(() => SelectedTxPdoDataForTag); }
            set { SetProperty(() => SelectedTxPdoDataForTag, value); }
        }

        public ObservableCollection<DeviceMappingTable> RxPdoDataListForTag
        {
            get { return GetProperty(() => RxPdoDataListForTag); }
            set { SetProperty(() => RxPdoDataListForTag, value); }
        }
        public DeviceMappingTable SelectedRxPdoDataForTag
        {
            get { return GetProperty(() => SelectedRxPdoDataForTag); }
            set { SetProperty(() => SelectedRxPdoDataForTag, value); }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised for every property change seen by CANopenData_PropertyChanged. SetDefaultConfig
        /// also raises it once with null event args.
        /// </summary>
        public event PropertyChangedEventHandler CANopenDataChangedEvent;

        #endregion

        #region PublicMethod

        #region Interface ICommonData implementation 

        public void BeginEdit()
        {

        }

        public void CancelEdit()
        {

        }

        public void EndEdit()
        {

        }

        /// <summary>
        /// The handler is attached to the passed instance's PropertyChanged, but it always acts on
        /// this instance's state. SetDefaultConfig passes this.
        /// </summary>
        public void SubscribePropertyChangedEvent(CANopenData CANopenData)
        {
            CANopenData.PropertyChanged += CANopenData_PropertyChanged;
        }

        public void UnsubscribePropertyChangedEvent(CANopenData CANopenData)
        {
            CANopenData.PropertyChanged -= CANopenData_PropertyChanged;
        }
        #endregion


        /// <summary>
        /// Modify value on tag table when variable value is changed from DataEx table
        /// </summary>
        public void ModifyTag(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of a row's TagName matters here. Other property changes on the row are
            // ignored.
            if (e.PropertyName != "TagName")
            {
                return;
            }
            CANopenTableViewFactory.IsDisplayedWithTag = IsTagEnable;
            CANopenTableViewFactory.IsDisplayedWithNoTag = !IsTagEnable;
            var devMappingTable = sender as DeviceMappingTable;
            // If tag mode is off, the handler removes every tag from both tag lists, their
            // worksheet variables and the slave mappings, instead of renaming.
            if (!IsTagEnable)
            {
                RemoveTag();
                return;
            }
            string TagName = devMappingTable.TagName;
            string devAddress = string.Empty;

            // Without a CANopen global variable worksheet nothing is synced, not even the display
            // rows.
            GlobalVarWorkSheet GlobalVarWorkSheet = GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(
                item => item is CanOpenGlobalVarWorkSheet);
            if (GlobalVarWorkSheet == null)
            {
                return;
            }
            bool preDevTagModified = false;

            // Display rows carry a byte suffix in their address. For example, a low-byte sender at
            // D100 is matched against D100_L.
            string addressByteType = devMappingTable.ByteType == ByteType.LowByte ? "_L" : "_H";
            var preDev = RxPdoDataList.Where(o => o.Address == devMappingTable.Address + addressByteType);
            // Only a single matching row is updated. With zero matches or duplicates, the Rx side
            // is skipped and the Tx display list is tried instead.
            if (preDev.Any() && preDev.Count() == 1)
            {
                var pre = preDev.FirstOrDefault();
                if (pre.TagName != TagName)
                {
                    pre.TagName = TagName;
                }
                // Copies the tag names of the Rx tag rows back into the slave's RxPdo mappings so
                // they are saved with the slave.
                SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo.RxPdos, RxPdoDataListForTag);
                preDevTagModified = true;
            }

            // The Tx display list is searched only when no Rx display row was updated, so one edit
            // renames at most one display row.
            if (!preDevTagModified)
            {
                var curDev = TxPdoDataList.Where(o => o.Address == devMappingTable.Address + addressByteType);
                if (curDev.Any() && curDev.Count() == 1)
                {
                    var cur = curDev.FirstOrDefault();
                    if (cur.TagName != TagName)
                    {
                        cur.TagName = TagName;
                    }
                    SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo.TxPdos, TxPdoDataListForTag);
                }
            }

            // Worksheet variables store the byte type as an int: 0 means low byte and any other
            // value means high byte. This matches how AddTagToVariableTable writes it.
            Func<int, ByteType> int2ByteType = o => o == 0 ? ByteType.LowByte : ByteType.HighByte;
            var varDev = GlobalVarWorkSheet.VariableWorkSheet.Where(
                o => o.Address == devMappingTable.Address && int2ByteType.Invoke(o.ByteType) == devMappingTable.ByteType);
            // The worksheet variable with the same address and byte type is renamed only if
            // exactly one such variable exists.
            if (varDev.Any() && varDev.Count() == 1)
            {
                if (varDev.FirstOrDefault().Name != TagName)
                {
                    string oldTagName = varDev.FirstOrDefault().Name;
                    varDev.FirstOrDefault().Name = TagName;
                }
            }
        }

        #endregion

        #region PrivateMethod

        /// <summary>
        /// Reacts to changes of this object's own properties once SetDefaultConfig has subscribed
        /// it.
        /// </summary>
        private void CANopenData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDataExEnable":
                    // Data exchange cannot stay off while tags are on. Turning it off sets
                    // IsTagEnable to false through its setter before the slave's flag is updated.
                    if (!IsDataExEnable && IsTagEnable)
                    {
                        IsTagEnable = false;
                    }
                    // Copies the enable flag onto the slave info, which is where SetDefaultConfig
                    // reads it from on the next load.
                    CANopenSlaveInfo.EnableDataExchangement = IsDataExEnable;
                    break;
                case "IsTagEnable":
                    EnbleTag();
                    break;
            }
            // Forwards every property change, including those not handled above, to
            // CANopenDataChangedEvent listeners.
            CANopenDataChangedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Switches the view factory between its tag and no-tag display, then creates tags for rows
        /// without one or removes all tags.
        /// </summary>
        private void EnbleTag()
        {
            CANopenTableViewFactory.IsDisplayedWithTag = IsTagEnable;
            CANopenTableViewFactory.IsDisplayedWithNoTag = !IsTagEnable;
            if (IsTagEnable)
            {
                AddTag();
                return;
            }
            RemoveTag();
        }

        /// <summary>
        /// Builds one row per mapping of each enabled PDO, packing bytes two per register word. The
        /// running byte position decides both the register and the half. For example, with regName
        /// "D", startAddr 100, offset 0 and mappings of 8, 8 and 16 bits: the rows are D100 low,
        /// D100 high and D101 low, bytePos ends at 4, and the length set is 2 words. Returns null
        /// for a null PDO list without changing the lengths.
        /// </summary>
        private ObservableCollection<DeviceMappingTable> AssignPdoAddress(string regName, uint startAddr, int offset, RWAttribute rwAttribute, bool isDisplayHighLowByte, ObservableCollection<PDO> requetedPdoList)
        {
            if (requetedPdoList == null)
            {
                return null;
            }

            var rowNumber = 0;
            int bytePos = 0;
            var pdoDataList = new ObservableCollection<DeviceMappingTable>();

            for (var i = 0; i < requetedPdoList.Count; i++)
            {
                var requetedPdo = requetedPdoList[i];
                // Disabled PDOs produce no rows and use no byte positions, so later mappings move
                // down to fill the gap.
                if (!requetedPdo.Enable)
                {
                    continue;
                }
                for (var j = 0; j < requetedPdo.PdoMappings.Count; j++)
                {
                    var requestedPdoMapping = requetedPdo.PdoMappings[j];
                    pdoDataList.Add(new DeviceMappingTable
                    {
                        RowNumber = ++rowNumber,
                        COBID = requetedPdo.CobId.ID,
                        BitLength = (byte)requestedPdoMapping?.Length,
                        IsDisplayHighLowByte = isDisplayHighLowByte,
                        ByteType = (bytePos % 2) > 0 ? ByteType.HighByte : ByteType.LowByte,
                        RWAttribute = rwAttribute,
                        ParameterName = requestedPdoMapping?.Name,
                        TagName = LoadingProject ? requestedPdoMapping?.TagName : string.Empty,

                        //使用者啟用才有値；未啟用則為 NULL；
                        Address = IsDataExEnable ? regName + (startAddr + offset + (bytePos / 2)).ToString() : null
                    });

                    // Advances by whole bytes, so a mapping length that is not a multiple of 8 is
                    // truncated. For example, 12 bits advances one byte.
                    bytePos += (byte)requestedPdoMapping?.Length / 8;
                }
            }

            // Rounds up to whole words. For example, bytePos 3 (an 8-bit mapping followed by a
            // 16-bit one) gives 2 registers.
            var map = (bytePos % 2 == 0) ? (bytePos / 2) : (bytePos / 2) + 1;

            // The rounded word count becomes the read or write length for this direction.
            SetReadWriteLength(rwAttribute, map);
            return pdoDataList;
        }

        /// <summary>
        /// Attaches ModifyTag to every row, then creates a worksheet variable for each row that has
        /// no tag name yet. Rows that already have a name keep it and get no new variable.
        /// </summary>
        private void AddTag(ObservableCollection<DeviceMappingTable> PdoDataListForTag, RWAttribute rwAttribute)
        {
            if (PdoDataListForTag == null || PdoDataListForTag.Count == 0)
            {
                return;
            }

            for (int i = 0; i < PdoDataListForTag.Count; i++)
            {

                PdoDataListForTag[i].PropertyChanged += ModifyTag;
                var devMappingTable = PdoDataListForTag[i];
                if (string.IsNullOrEmpty(devMappingTable.TagName))
                {
                    string newTagName;
                    AddTagToVariableTable(devMappingTable, rwAttribute, out newTagName);
                    // If no CANopen worksheet exists, newTagName comes back empty and the row
                    // stays untagged.
                    devMappingTable.TagName = newTagName;
                }
            }
        }


        /// <summary>
        /// Add new tag to global variable table
        /// </summary>
        /// <param name="devMappingTable">DevMappingData</param>
        private void AddTagToVariableTable(DeviceMappingTable devMappingTable, RWAttribute rwAttribute, out string newTagName)
        {
            // The out value stays empty when no CANopen worksheet exists, and no variable is
            // created.
            newTagName = string.Empty;
            Variable workSheetVar = null;
            string tagNamePrefix = rwAttribute == RWAttribute.Read ? TxVar : RxVar;
            var GlobalVarWorkSheet = GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(
                item => item is CanOpenGlobalVarWorkSheet);
            if (GlobalVarWorkSheet == null)
            {
                return;
            }
            // The GlobalVarManager chooses the unique name from the prefix, and it checks against
            // all global variables rather than only this table's rows.
            newTagName = GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(tagNamePrefix);
            ElementaryDataType tempDataType = devMappingTable.GetElementaryDataType();
            workSheetVar = new Variable(newTagName, new ElementaryType(tempDataType), VarScope.VAR_GLOBAL);
            workSheetVar.Address = devMappingTable.Address;
            // The comment records the node ID and parameter name, for example "[Node ID: 3]
            // Status". High-byte rows get " (High Byte)" added.
            workSheetVar.Comment = $@"[Node ID: {StationAddress}] {devMappingTable.ParameterName}";
            // Stored as 1 for high byte and 0 for low byte. ModifyTag relies on this encoding to
            // find the variable again.
            workSheetVar.ByteType = (devMappingTable.ByteType == ByteType.HighByte) ? 1 : 0;
            if (devMappingTable?.ByteType == ByteType.HighByte)
            {
                workSheetVar.Comment += " (High Byte)";
            }
            GlobalVarWorkSheet.AddVariable(workSheetVar);
        }

        /// <summary>
        /// Remove unused tag from global variable table
        /// </summary>
        /// <param name="PdoDataListForTag">Device mapping table</param>
        private void RemoveTag(ObservableCollection<DeviceMappingTable> PdoDataListForTag)
        {
            // Works only on a non-empty list. The tag name clearing below also runs on a non-empty
            // list, and a null list is tolerated there.
            if (PdoDataListForTag?.Count > 0)
            {
                string GlobalVarOrigWorkSheetName = string.Empty;
                GlobalVarWorkSheet GlobalVarWorkSheet = GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(
                                                                  item => item is CanOpenGlobalVarWorkSheet);
                foreach (var setting in PdoDataListForTag)
                {
                    // Detaches the row's ModifyTag handler before the tag names are cleared
                    // further down.
                    setting.PropertyChanged -= ModifyTag;
                    if (!string.IsNullOrEmpty(setting.TagName))
                    {
                        Variable var = null;
                        // Each tagged row's variable is deleted only if the worksheet still holds
                        // a variable with that name.
                        if (GlobalVarWorkSheet.TryGetVariableByName(setting.TagName, out var))
                        {
                            GlobalVarWorkSheet.RemoveVariable(var);
                        }
                    }
                }
            }
            PdoDataListForTag?.ToList().ForEach(item =>
            {
                item.TagName = string.Empty;
            });
        }

        /// <summary>
        /// Sync update variable table when user change address in DataEx tableview
        /// </summary>
        /// <param name="oldPdoDataListForTag">last address data</param>
        /// <param name="newPdoDataListForTag">current address data</param>
        private void SyncUpdateVariableTable(ObservableCollection<DeviceMappingTable> oldPdoDataListForTag, ref ObservableCollection<DeviceMappingTable> newPdoDataListForTag, RWAttribute rwAttribute)
        {
            // Does nothing while tag mode is off, so the worksheet keeps whatever variables it has
            // and new rows keep their names as built.
            if (!IsTagEnable)
            {
                return;
            }
            //remove last data
            if (oldPdoDataListForTag != null)
            {
                // First deletes the variable named by every row of the previous tag list. This
                // must happen before the caller replaces that list.
                foreach (var setting in oldPdoDataListForTag)
                {
                    Variable var = null;
                    var globalVarWorkSheet = GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(
                                                                   item => item is CanOpenGlobalVarWorkSheet);
                    if (globalVarWorkSheet.TryGetVariableByName(setting.TagName, out var))
                    {
                        globalVarWorkSheet.RemoveVariable(var);
                    }
                }
            }
            //add new data
            for (int i = 0; i < newPdoDataListForTag?.Count; i++)
            {
                var devMappingTable = newPdoDataListForTag[i];
                Variable workSheetVar = null;
                string preFixName = rwAttribute == RWAttribute.Read ? TxVar : RxVar;
                var GlobalVarWorkSheet = GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(
                                                              item => item is CanOpenGlobalVarWorkSheet);
                if (GlobalVarWorkSheet == null)
                {
                    return;
                }
                var tempDataType = devMappingTable.GetElementaryDataType();
                // Rows from AssignPdoAddress have empty names except during project loading.
                // Outside loading, every row therefore gets a fresh prefix_N name here.
                if (devMappingTable.TagName == "")
                {
                    // The uniqueness check covers names already given to earlier rows of this new
                    // list as well as existing global variables.
                    string objectName = GetVaildVarNameWithoutDuplicate(newPdoDataListForTag, preFixName);
                    devMappingTable.TagName = objectName;
                }
                // A variable is added for every row, including rows whose name was loaded rather
                // than generated.
                workSheetVar = new Variable(devMappingTable.TagName, new ElementaryType(tempDataType), VarScope.VAR_GLOBAL);
                workSheetVar.Address = devMappingTable.Address;
                workSheetVar.Comment = $@"[Node ID: {StationAddress}] {devMappingTable.ParameterName}";
                workSheetVar.ByteType = (devMappingTable.ByteType == ByteType.HighByte) ? 1 : 0;
                if (devMappingTable?.ByteType == ByteType.HighByte)
                {
                    workSheetVar.Comment += " (High Byte)";
                }
                GlobalVarWorkSheet.AddVariable(workSheetVar);
            }
        }

        /// <summary>
        /// Sync update CANopenSlave Structure TagName when user change TagName in DataEx tableview
        /// </summary>
        /// <param name="InputPdoDataList">Slave Pdo list</param>
        /// <param name="newPdoDataListForTag">New Pdo Datalist</param>
        private void SyncUpdateCANopenSlaveTagName(ObservableCollection<PDO> InputPdoDataList, ObservableCollection<DeviceMappingTable> newPdoDataListForTag)
        {
            if (!IsTagEnable)
            {
                return;
            }
            // For each PDO, only tag rows with the same COB-ID are considered. Each mapping takes
            // the first of those rows whose ParameterName contains the mapping's name.
            foreach (var item in InputPdoDataList)
            {
                var tableList = (from data in newPdoDataListForTag
                                 where data.COBID == item.CobId.ID
                                 select data).ToList();
                foreach (var subItem in item.PdoMappings)
                {
                    var table = tableList.FirstOrDefault(data => data.ParameterName.Contains(subItem.Name));
                    if (table == null)
                    {
                        continue;
                    }
                    // Empty row names are never copied, so clearing a mapping's name is left to
                    // RemoveTag.
                    if (!string.IsNullOrEmpty(table.TagName))
                    {
                        subItem.TagName = table.TagName;
                    }
                }
            }
        }

        /// <summary>
        /// A name counts as taken if any row in the given list already uses it or the
        /// GlobalVarManager reports it as an existing global name.
        /// </summary>
        private bool CheckNameDuplicated(ObservableCollection<DeviceMappingTable> newPdoDataListForTag, string TagName)
        {
            bool nameDuplicated = false;
            foreach (var item in newPdoDataListForTag)
            {
                if (item.TagName == TagName)
                {
                    nameDuplicated = true;
                    return nameDuplicated;
                }
            }
            if (GlobalVarManager.CheckNameDuplicated(TagName))
            {
                nameDuplicated = true;
                return nameDuplicated;
            }
            return nameDuplicated;
        }
        /// <summary>
        /// Tries prefix_1, prefix_2 and so on until a free name is found. For example, if TxVar_1
        /// is used by a row, the result is TxVar_2.
        /// </summary>
        private string GetVaildVarNameWithoutDuplicate(ObservableCollection<DeviceMappingTable> newPdoDataListForTag, string objectName)
        {
            int nameInt = 1;
            while (CheckNameDuplicated(newPdoDataListForTag, objectName + "_" + nameInt.ToString()))
            {
                nameInt++;
            }
            objectName = objectName + "_" + nameInt.ToString();
            // The result then goes through TryCutNotWordTail, which may change it in place.
            PelreLin.DranoVel.Programming.Utility.Function.StringUtility.TryCutNotWordTail(ref objectName);
            return objectName;
        }

        /// <summary>
        /// Returns true when any mapping of any Tx or Rx PDO of the slave holds a non-empty tag
        /// name. SetDefaultConfig uses this to restore tag mode after loading.
        /// </summary>
        private bool CheckTagStatus()
        {
            bool containVariable = false;
            var TxPdo = CANopenSlaveInfo.TxPdos.SelectMany(item => item.PdoMappings, (item, subItem) => new { item, subItem })
                         .Where(a => !string.IsNullOrEmpty(a.subItem.TagName))
                            .Select(a => a.subItem);
            var RxPdo = CANopenSlaveInfo.RxPdos.SelectMany(item => item.PdoMappings, (item, subItem) => new { item, subItem })
                        .Where(a => !string.IsNullOrEmpty(a.subItem.TagName))
                            .Select(a => a.subItem);
            if (TxPdo.Any() || RxPdo.Any())
            {
                containVariable = true;
            }

            return containVariable;
        }
        #endregion

        #region IoPortManager Method

        /// <summary>
        /// Set default config.
        /// </summary>
        public bool SetDefaultConfig(bool isSyncAddDevice, MasterDevInfo masterDevInfo = null)
        {
            // Returns false without doing anything if no slave info has been assigned. Otherwise
            // it always returns true.
            bool ret = false;
            if (CANopenSlaveInfo == null)
            {
                return ret;
            }
            // Default local registers are assigned only where none is set yet, and before
            // listeners are notified.
            CANopenSlaveInfo.EdsFileName = SlaveEdsName;
            SetReadRegDefaultConfig();
            SetWriteRegDefaultConfig();

            IsDataExEnable = CANopenSlaveInfo.EnableDataExchangement;
            // A synchronous device add leaves LoadingProject false, so rows built during the event
            // start without tag names.
            if (!isSyncAddDevice)
            {
                LoadingProject = true;
            }
            // Listeners run with null event args. Any AssignPdoAddress call made during this event
            // sees LoadingProject true and copies the saved tag names.
            CANopenDataChangedEvent?.Invoke(this, null);
            if (LoadingProject)
            {
                LoadingProject = false;
            }
            // Subscribes only after the loading steps, so the property sets above do not pass
            // through CANopenData_PropertyChanged.
            SubscribePropertyChangedEvent(this);

            // Tag mode is turned on when the slave already holds tag names. EnbleTag is then
            // called directly, which also covers the case where the setter saw no change and did
            // nothing.
            IsTagEnable = CheckTagStatus();
            EnbleTag();
            ret = true;
            return ret;
        }


        #endregion

        #region Update Module DataExTable
        /// <summary>
        /// The cast gives null if Clone fails to create an instance.
        /// </summary>
        internal CANopenData DeepClone()
        {
            return Clone() as CANopenData;
        }

        /// <summary>
        /// Copies every writable public or non-public property onto a new instance made with the
        /// parameterless constructor. Value types, enums and non-null strings are copied, and
        /// ObservableCollection&lt;string&gt;, ObservableCollection&lt;int&gt; and the two
        /// dictionary types get new collections. RegisterTables and ValueRange use their own Clone.
        /// Every other reference, such as the PDO row lists, CANopenSlaveInfo, GlobalVarManager and
        /// the view factory, is shared with the original. Event subscriptions are not copied.
        /// </summary>
        public object Clone()
        {
            object original = this;

            object objCopy = null;
            try
            {
                // クラス情報を取得する
                System.Type type = original.GetType();

                // クラスのインスタンスを初期化する
                objCopy = Activator.CreateInstance(type);

                // プロパティの一覧を取得する
                PropertyInfo[] propInfoList = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                foreach (PropertyInfo propInfo in propInfoList)
                {
                    if (!propInfo.CanWrite)
                    {
                        //読み取り専門フィールドを除く
                        continue;
                    }
                    if (propInfo.PropertyType.IsValueType ||
                        propInfo.PropertyType.IsEnum ||
                        propInfo.PropertyType.Equals(typeof(System.String)))
                    {
                        //String
                        if (propInfo.PropertyType.Equals(typeof(System.String)))
                        {
                            string tmp = propInfo.GetValue(original, null) as string;
                            // A null string is skipped, so the copy keeps whatever its constructor
                            // set for that property.
                            if (tmp != null)
                            {
                                string value = string.Copy(tmp) as string;
                                propInfo.SetValue(objCopy, value, null);
                            }
                        }
                        //値型
                        else
                        {
                            propInfo.SetValue(objCopy, propInfo.GetValue(original, null), null);
                        }
                    }
                    else
                    {
                        object objProp = propInfo.GetValue(original, null);
                        if (objProp == null)
                        {
                            // A null reference property is explicitly set to null on the copy,
                            // which overrides the constructor's value.
                            propInfo.SetValue(objCopy, null, null);
                        }
                        //Check property is List or not
                        else if (propInfo.PropertyType.Equals(typeof(System.Collections.ObjectModel.ObservableCollection<string>)))
                        {
                            //deepcopy for string list
                            System.Collections.ObjectModel.ObservableCollection<string> prop = propInfo.GetValue(original, null) as
                                                               System.Collections.ObjectModel.ObservableCollection<string>;

                            System.Collections.ObjectModel.ObservableCollection<string> tmpList = new
                                                    System.Collections.ObjectModel.ObservableCollection<string>();

                            if (prop != null)
                            {
                                foreach (string item in prop)
                                {
                                    string value = string.Copy(item) as string;
                                    tmpList.Add(value);
                                }
                            }

                            propInfo.SetValue(objCopy, tmpList, null);
                        }
                        else if (propInfo.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<string, string>)))
                        {
                            //deepcopy for string and string dictionary
                            System.Collections.Generic.Dictionary<string, string> prop =
                                                 propInfo.GetValue(original, null) as
                                                 System.Collections.Generic.Dictionary<string, string>;

                            System.Collections.Generic.Dictionary<string, string> tmpDic =
                                         new System.Collections.Generic.Dictionary<string, string>();

                            foreach (KeyValuePair<string, string> pair in prop)
                            {
                                string key = string.Copy(pair.Key) as string;
                                string value = string.Copy(pair.Value) as string;
                                tmpDic.Add(key, value);
                            }
                            propInfo.SetValue(objCopy, tmpDic, null);
                        }
                        else if (propInfo.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<string, int>)))
                        {
                            //deepcopy for string and int dictionary
                            System.Collections.Generic.Dictionary<string, int> prop =
                                                 propInfo.GetValue(original, null) as System.Collections.Generic.Dictionary<string, int>;

                            System.Collections.Generic.Dictionary<string, int> tmpDic =
                                         new System.Collections.Generic.Dictionary<string, int>();

                            foreach (KeyValuePair<string, int> pair in prop)
                            {
                                string key = string.Copy(pair.Key) as string;
                                int value = pair.Value;
                                tmpDic.Add(key, value);
                            }
                            propInfo.SetValue(objCopy, tmpDic, null);
                        }
                        else if (propInfo.PropertyType.Equals(typeof(System.Collections.ObjectModel.ObservableCollection<int>)))
                        {
                            //deepcopy for int list
                            System.Collections.ObjectModel.ObservableCollection<int> prop =
                                                               propInfo.GetValue(original, null) as
                                                               System.Collections.ObjectModel.ObservableCollection<int>;

                            System.Collections.ObjectModel.ObservableCollection<int> tmpList = new
                                                    System.Collections.ObjectModel.ObservableCollection<int>();

                            foreach (int item in prop)
                            {
                                tmpList.Add(item);
                            }
                            propInfo.SetValue(objCopy, tmpList, null);
                        }
                        else if (propInfo.PropertyType.Equals(typeof(PelreLin.DIAStudio.Configuration.DataExchangeTable.RegisterTables)))
                        {
                            // RegisterTables here is the type from the DIAStudio namespace,
                            // compared by exact type.
                            object RegisterTables = (propInfo.GetValue(original, null) as PelreLin.DIAStudio.Configuration.DataExchangeTable.RegisterTables).Clone();
                            propInfo.SetValue(objCopy, RegisterTables, null);
                        }
                        else if (propInfo.PropertyType.Equals(typeof(PelreLin.DranoVel.Configuration.DataExchangeTable.ValueRange)))
                        {
                            object ValueRange = (propInfo.GetValue(original, null) as PelreLin.DranoVel.Configuration.DataExchangeTable.ValueRange).Clone();
                            propInfo.SetValue(objCopy, ValueRange, null);
                        }
                        else
                        {
                            //other type
                            propInfo.SetValue(objCopy, objProp, null);
                        }
                    }
                }
            }
            catch
            {
            }
            return objCopy;
        }

        /// <summary>
        /// Limits the selectable data type for the direction to UNSIGNED8 and stores the length.
        /// From AssignPdoAddress, that length is the rounded count of 16-bit register words.
        /// </summary>
        public override void SetReadWriteLength(RWAttribute rwAttribute, int length = 0)
        {
            if (rwAttribute == RWAttribute.Read)
            {
                ReadLengthList = new ObservableCollection<string>
                {
                    Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), PelreLin.DranoVel.Product.DDF.Parser.Type.UNSIGNED8)
                };
                SelectedReadDataType = Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), PelreLin.DranoVel.Product.DDF.Parser.Type.UNSIGNED8);
                ReadLength = (uint)length;
            }
            else
            {
                WriteLengthList = new ObservableCollection<string>
                {
                    Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), PelreLin.DranoVel.Product.DDF.Parser.Type.UNSIGNED8)
                };
                SelectedWriteDataType = Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), PelreLin.DranoVel.Product.DDF.Parser.Type.UNSIGNED8);
                WriteLength = (uint)length;
            }
        }

        /// <summary>
        /// Rebuilds both lists for one direction from the slave's PDOs with the same register
        /// layout. The display list shows high and low bytes and the tag list does not. Variables
        /// of the previous tag list are replaced by ones for the new rows, and the names are
        /// written back to the slave before the new tag list is stored.
        /// </summary>
        public void SetPdoMappingTable(string regName, uint startAddr, int offset, RWAttribute rwAttribute)
        {
            if (rwAttribute == RWAttribute.Read)
            {
                TxPdoDataList = AssignPdoAddress(regName, startAddr, offset, rwAttribute, true, CANopenSlaveInfo.TxPdos);
                SelectedTxPdoData = TxPdoDataList?.FirstOrDefault();

                // Calls AssignPdoAddress a second time, which sets the same length again. This
                // list's rows get ModifyTag attached below.
                var listData = AssignPdoAddress(regName, startAddr, offset, rwAttribute, false, CANopenSlaveInfo.TxPdos);

                foreach (var item in listData)
                {
                    item.PropertyChanged += ModifyTag;
                }
                // The still-current TxPdoDataListForTag is passed as the old list, so its
                // variables are deleted before the property is overwritten.
                SyncUpdateVariableTable(TxPdoDataListForTag, ref listData, RWAttribute.Read);
                SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo.TxPdos, listData);
                TxPdoDataListForTag = listData;
                SelectedTxPdoDataForTag = TxPdoDataListForTag?.FirstOrDefault();
            }
            else
            {
                RxPdoDataList = AssignPdoAddress(regName, startAddr, offset, rwAttribute, true, CANopenSlaveInfo.RxPdos);
                SelectedRxPdoData = RxPdoDataList?.FirstOrDefault();

                var listData = AssignPdoAddress(regName, startAddr, offset, rwAttribute, false, CANopenSlaveInfo.RxPdos);

                foreach (var item in listData)
                {
                    item.PropertyChanged += ModifyTag;
                }
                // Write rows follow the same order as the read branch, with RxPdos and the RxVar
                // prefix.
                SyncUpdateVariableTable(RxPdoDataListForTag, ref listData, RWAttribute.Write);
                SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo.RxPdos, listData);
                RxPdoDataListForTag = listData;
                SelectedRxPdoDataForTag = RxPdoDataListForTag?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Set write register default config.
        /// </summary>
        public override void SetWriteRegDefaultConfig()
        {
            PelreLin.DranoVel.Product.DDF.Parser.Type selectedWriteDataType = GetSelectedWriteDataType();

            // Keeps a register the user already chose. It only fills WriteLocalReg when it is
            // empty and RegisterTables is available.
            if (RegisterTables != null && string.IsNullOrEmpty(WriteLocalReg))
            {
                WriteLocalReg = RegisterTables.WriteLocalFirstReg(selectedWriteDataType);
            }
        }

        /// <summary>
        /// Set Read register default config.
        /// </summary>
        public override void SetReadRegDefaultConfig()
        {
            PelreLin.DranoVel.Product.DDF.Parser.Type selectedReadDataType = GetSelectedReadDataType();

            // The same rule as the write side: only an empty ReadLocalReg is filled, with the
            // first local register for the selected read type.
            if (RegisterTables != null && string.IsNullOrEmpty(ReadLocalReg))
            {
                ReadLocalReg = RegisterTables.ReadLocalFirstReg(selectedReadDataType);
            }
        }

        /// <summary>
        /// Tags can be edited only while data exchange is on. Otherwise a localized warning is
        /// added to the build error list and false is returned.
        /// </summary>
        public bool IsTagEditable()
        {
            bool ret = false;
            if (!IsDataExEnable)
            {
                string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CANOPEN_MSG_ENABLE_DATA_EXCHANGE_TABLE");
                string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, message, title, string.Empty, string.Empty);
                return ret;
            }
            return true;
        }

        /// <summary>
        /// Data exchange can be toggled only while tag mode is off. Otherwise a localized warning
        /// is added and false is returned.
        /// </summary>
        public bool IsEnableEditable()
        {
            bool ret = false;
            if (IsTagEnable)
            {
                string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CANOPEN_MSG_DISABLE_TAG");
                string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, message, title, string.Empty, string.Empty);
                return ret;
            }
            return true;
        }

        /// <summary>
        /// Creates variables for untagged rows in both directions, then copies the resulting names
        /// into the slave's Tx and Rx mappings.
        /// </summary>
        public void AddTag()
        {
            AddTag(TxPdoDataListForTag, RWAttribute.Read);
            AddTag(RxPdoDataListForTag, RWAttribute.Write);
            SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo?.TxPdos, TxPdoDataListForTag);
            SyncUpdateCANopenSlaveTagName(CANopenSlaveInfo?.RxPdos, RxPdoDataListForTag);
        }

        /// <summary>
        /// Deletes the variables of both tag lists, clears the rows' names and also clears every
        /// tag name stored on the slave's mappings. After that, CheckTagStatus returns false.
        /// </summary>
        public void RemoveTag()
        {
            RemoveTag(TxPdoDataListForTag);
            RemoveTag(RxPdoDataListForTag);
            CANopenSlaveInfo?.TxPdos.ToList().ForEach(item =>
            {
                item.PdoMappings.ToList().ForEach(subItem =>
                {
                    subItem.TagName = string.Empty;
                });
            });
            CANopenSlaveInfo?.RxPdos.ToList().ForEach(item =>
            {
                item.PdoMappings.ToList().ForEach(subItem =>
                {
                    subItem.TagName = string.Empty;
                });
            });
        }

        public void UpdataStationAddress(string oldValue, string newValue)
        {
            // Only the new value is used. It is converted to uint, and text that is not a valid
            // unsigned number makes the conversion throw.
            StationAddress = Convert.ToUInt32(newValue);
        }

        public bool CheckSlaveTextFormat(object source, RWAttribute attribute, ref string register, ref string errContent)
        {
            return true;
        }

        public void AppendXml(object source)
        {

        }

        public object GetProjectstructure()
        {
            return null;
        }

        public void LoadXml(object source)
        {

        }

        public void Load(object source)
        {

        }

        /// <summary>
        /// Maps the online status text to one of three display states. An empty status means NONE,
        /// a non-faulted status means OK, and a faulted status means FAIL with an error
        /// description.
        /// </summary>
        public override void UpdateMonitorData(string status, string errorCode)
        {
            bool isFaulted = ConvertStringToBool(status);

            string statusText;
            string statusColor;

            // Checked before the faulted case, so an empty or null status always shows NONE
            // whatever errorCode holds.
            if (string.IsNullOrEmpty(status))
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.NONE, errorCode, out statusText, out statusColor);
                MonitorStatus = statusColor;
                MonitorStatusText = statusText;
                MonitorErrorDescription = string.Empty;
                return;
            }

            if (!isFaulted)
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.OK, errorCode, out statusText, out statusColor);
                MonitorStatus = statusColor;
                MonitorStatusText = statusText;
                MonitorErrorDescription = string.Empty;
                return;
            }

            OnlineStatusColorConverter.Converter(OnlineStatus.FAIL, errorCode, out statusText, out statusColor);
            MonitorStatus = statusColor;
            MonitorStatusText = statusText;

            string errorDescription = string.Empty;

            // The error code is read as hexadecimal, so "1A" becomes 26 before the lookup.
            try
            {
                ErrorCode.GetCANopenOnlineErrorDescription(int.Parse(errorCode, System.Globalization.NumberStyles.HexNumber), out errorDescription);
            }
            catch (Exception)
            {
                errorDescription = "0x" + errorCode;
            }

            MonitorErrorDescription = errorDescription;
        }

        /// <summary>
        /// Integers of 1 or more are true, and 0 or negative integers are false. Other text is
        /// parsed as a boolean, so "True" is true. Text that is neither number nor boolean, for
        /// example "abc", is false.
        /// </summary>
        private bool ConvertStringToBool(string input)
        {
            int intValue;
            bool ret = false;
            if (int.TryParse(input, out intValue))
            {
                if (intValue >= 1)
                {
                    ret = true;
                }
            }
            else
            {
                bool.TryParse(input, out ret);
            }
            return ret;
        }
        #endregion

    }
}
