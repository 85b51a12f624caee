/*
 * Keeps the rows of an EIP data exchange table in step with the global variable worksheets that
 * supply their consumed and produced tags. The rows live in a live list and a backup list. When a
 * manager is added to GlobalVarManagerDic, the one keyed by the master device id yields the
 * consumed worksheet, and any other non-null one yields a slave's produced worksheet. Their
 * variables are pushed into every row's tag choices, and handlers are attached that follow later
 * additions, removals, renames and data type changes. Consumed tags are offered to all rows with a
 * byte length per tag, while produced tags are tied to the slave device that owns them;
 * UnsubscribeGlobalVarManagerEvent detaches these handlers along with the per-row events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;
using GlobalVarWorkSheet = PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet;
using DataType = PelreLin.DranoVel.Tag.Type;

using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;


namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, INetworkFileInfo, ICommandRerouter, IDataExCommand, IObserver
    {
        private ICommand addCommand;

        private ICommand deleteCommand;

        private ICommand cutCommand;

        private ICommand copyCommand;

        private ICommand pasteCommand;

        private ICommand upCommand;

        private ICommand downCommand;

        private ICommand propertyViewCommand;

        public List<NetworkNodeInfo> ConnectedDevModels { get; set; }

        /// <summary>
        /// Rows shown in the table; every consumed and produced tag handler below rewrites their
        /// tag lists and selections.
        /// </summary>
        private ObservableCollection<EIPData> dataList;
        public ObservableCollection<EIPData> DataList
        {
            get { return this.dataList; }
        }

        /// <summary>
        /// Second set of rows updated beside DataList, with two differences: a data type change
        /// never recalculates their ReadLength, and losing their selected consumed tag without a
        /// fallback turns tag mode off unconditionally.
        /// </summary>
        private ObservableCollection<EIPData> backupDataList;
        public ObservableCollection<EIPData> BackupDataList
        {
            get { return this.backupDataList; }
        }

        public ObservableCollection<EIPData> CopiedRowHandles { get; set; }

        public ObservableCollection<EIPData> BackupRowHandles { get; set; }

        public MasterDevInfo MasterDevInfo { get; set; }

        /// <summary>
        /// Created with the instance and exposed without a setter, so bindings change its items
        /// rather than replace the collection.
        /// </summary>
        private ObservableCollection<object> selectRows = new ObservableCollection<object>();
        public ObservableCollection<object> SelectRows { get { return selectRows; } }

        private object selectRow;
        public object SelectRow
        {
            get
            {
                return this.selectRow;
            }

            set
            {
                // Assigning the same object again skips SetProperty, so no change notification is
                // raised for a repeated selection.
                if (this.selectRow != value)
                {
                    this.SetProperty(ref this.selectRow, value, () => this.SelectRow);
                }
            }
        }

        public bool IsDisplayedMonitorStatus
        {
            get
            {
                return this.GetProperty(() => IsDisplayedMonitorStatus);
            }

            set
            {
                this.SetProperty(() => IsDisplayedMonitorStatus, value);
            }
        }

        public bool IsDisplayedErrorDescription
        {
            get
            {
                return this.GetProperty(() => IsDisplayedErrorDescription);
            }
            set
            {
                this.SetProperty(() => IsDisplayedErrorDescription, value);
            }
        }

        public bool IsEnableGridControl
        {
            get
            {
                return this.GetProperty(() => IsEnableGridControl);
            }

            set
            {
                this.SetProperty(() => IsEnableGridControl, value);
            }
        }

        public bool IsDisplayedConfigDiffDesc
        {
            get
            {
                return this.GetProperty(() => IsDisplayedConfigDiffDesc);
            }

            set
            {
                this.SetProperty(() => IsDisplayedConfigDiffDesc, value);
            }
        }

        public string ConfigDiffDesc
        {
            get
            {
                return this.GetProperty(() => ConfigDiffDesc);
            }

            set
            {
                this.SetProperty(() => ConfigDiffDesc, value);
            }
        }

        public ContextMenuViewModel ContextMenuViewModel
        {
            get { return this.GetProperty(() => this.ContextMenuViewModel); }
            set { this.SetProperty(() => this.ContextMenuViewModel, value); }
        }

        // 是否透過表格編輯，不是的話OnSelectCellChanged時要多存資料
        public bool IsEditing { get; set; }
        /// <summary>
        /// Keyed by device id: the entry whose key equals MasterDevInfo.MasterDeviceId carries the
        /// consumed worksheet, and every other entry is read as a slave carrying a produced
        /// worksheet.
        /// </summary>
        public CustomDictionary<string, GlobalVarManager> GlobalVarManagerDic { get; set; }
        private GlobalVarWorkSheet consumedVarWorkSheet;
        /// <summary>
        /// Holds only the produced worksheet of the slave added most recently; each slave's sheet
        /// is kept in _producedVarWorkSheetDict.
        /// </summary>
        private GlobalVarWorkSheet producedVarWorkSheet;
        private bool isLoadorUploadTrigger;//讓使用者可以跳過離線數字修改的檢查彈窗
        private bool isInitFinished;//不讓LOAD中跳出警告
        /// <summary>
        /// Not stored here; each read goes to UIFrameworkManager.ErrorListManager.
        /// </summary>
        public IErrorListManager ErrorListManager { get => UIFrameworkManager.ErrorListManager; }

        private CommProcessManager communicationProcessMgr;

        public MonitorAdaptor MonitorAdaptor { get; set; }

        public bool IsOnline { get; set; }

        public MonitorDataInfo MonitorStatus { get; private set; }

        public MonitorDataInfo MonitorErrorCode { get; private set; }

        public Dictionary<string, string> FaildDeviceList { get; private set; }

        private bool isOnlineCheckFinished;
        private bool isDiffConfigFromDevice;

        #region events
        public event Action<string, FieldbusType> RefreshTableRowNumberEvent;
        public event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;
        /// <summary>
        /// The payload pairs a (device id, port id, fieldbus type) key with that port's collection
        /// of online data.
        /// </summary>
        public event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;
        public event Action OnDataChangedEvent;

        public event Func<string, string> GetCPUNameOfTheModuleEvent;
        public event Func<string, Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;
        #endregion

        #region 取消 DictionaryChanged
        /// <summary>
        /// Undoes what the add handler attached: per-variable and collection handlers on the
        /// consumed sheet, and the handlers on the latest produced sheet and on each slave sheet.
        /// Then come the row events and the dictionary add/remove subscriptions.
        /// </summary>
        public void UnsubscribeGlobalVarManagerEvent()
        {
            if (this.consumedVarWorkSheet?.VariableWorkSheet != null)
            {
                foreach (var item in this.consumedVarWorkSheet.VariableWorkSheet)
                {
                    item.VariableNameChanged -= Variable_ConsumedTag_VariableNameChanged;
                    item.PropertyChanged -= Variable_ConsumedTag_PropertyChanged;
                }

                this.consumedVarWorkSheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheet_ConsumedTag_CollectionChanged;
            }

            if (this.producedVarWorkSheet?.VariableWorkSheet != null)
            {
                foreach (var item in this.producedVarWorkSheet.VariableWorkSheet)
                {
                    item.VariableNameChanged -= Variable_ProducedTag_VariableNameChanged;
                }

                // Every stored per-slave handler is tried against the latest sheet. Removing a
                // delegate that was never attached to an event does nothing, so only the one added
                // to this sheet is detached.
                foreach (var eh in _producedVarCollectionChangedDict.Values)
                {
                    this.producedVarWorkSheet.VariableWorkSheet.CollectionChanged -= eh;
                }
            }

            // Each slave's produced worksheet is released too, not only the most recently seen one.
            foreach (var kv in _producedVarWorkSheetDict)
            {
                if (kv.Value?.VariableWorkSheet == null)
                {
                    continue;
                }

                foreach (var item in kv.Value.VariableWorkSheet)
                {
                    item.VariableNameChanged -= Variable_ProducedTag_VariableNameChanged;
                }

                if (_producedVarCollectionChangedDict.TryGetValue(kv.Key, out NotifyCollectionChangedEventHandler slaveEh))
                {
                    kv.Value.VariableWorkSheet.CollectionChanged -= slaveEh;
                }
            }

            // Live rows also drop their EIP data events, which backup rows are not unsubscribed
            // from here.
            if (DataList != null)
            {
                // Table內的Device狀態事件
                foreach (var data in DataList)
                {
                    UnsubscribeEIP_DataEvent(data);
                    data.UnsubscribePropertyChangedEvent(data); // 每一Row之TagViewModel自己的事件要取消
                }
            }

            if (BackupDataList != null)
            {
                // Table內的Device狀態事件
                foreach (var data in BackupDataList)
                {
                    data.UnsubscribePropertyChangedEvent(data); // 每一Row之TagViewModel自己的事件要取消
                }
            }

            // Dropping these last stops later manager additions or removals from subscribing
            // worksheets again.
            if (GlobalVarManagerDic != null)
            {
                GlobalVarManagerDic.OnDictionaryAddEvent -= GlobalVarManagerDic_OnDictionaryAddEvent;
                GlobalVarManagerDic.OnDictionaryRemoveEvent -= GlobalVarManagerDic_OnDictionaryRemoveEvent;
            }
        }

        /// <summary>
        /// Chooses the consumed or produced path by the key of the added manager, seeds every row
        /// from the worksheet's existing variables, and subscribes to the worksheet for later
        /// changes.
        /// </summary>
        private void GlobalVarManagerDic_OnDictionaryAddEvent(object sender, CustomDictionary<string, GlobalVarManager>.DictChangedEventArgs<string, GlobalVarManager> e)
        {
            if (e.Key.Equals(this.MasterDevInfo.MasterDeviceId)) // 表示新增消耗tag的var worksheet
            {
                var dict = sender as CustomDictionary<string, GlobalVarManager>;
                // Takes the first EIP worksheet in Consumed mode; when none exists, nothing is
                // subscribed and no rows change.
                this.consumedVarWorkSheet = dict[e.Key].GlobalVarWorkSheetList.FirstOrDefault(item => item is EipGlobalVarWorkSheet && (item as EipGlobalVarWorkSheet).EipModel == EipModel.Consumed);

                if (this.consumedVarWorkSheet != null)
                {
                    // The collection handler is attached before the existing variables are copied,
                    // so a variable added later is still picked up.
                    this.consumedVarWorkSheet.VariableWorkSheet.CollectionChanged += this.VariableWorkSheet_ConsumedTag_CollectionChanged;
                    foreach (var item in this.consumedVarWorkSheet.VariableWorkSheet)
                    {
                        // AddConsumedTag skips names already known to a row, so a variable already
                        // listed is not added twice to its tag choices.
                        AddConsumedTag(item.Name, this.ConvertToByteLength(item.DataType));
                        item.VariableNameChanged += Variable_ConsumedTag_VariableNameChanged;
                        item.PropertyChanged += Variable_ConsumedTag_PropertyChanged;
                    }
                    
                    foreach (var eipModelData in this.DataList)
                    {
                        // Only rows that are in tag mode, whose connection supports tags, and that
                        // have no consumed tag chosen get a tag picked automatically.
                        if (eipModelData.IsTagEnable && eipModelData.IsSupportTagMode() && string.IsNullOrEmpty(eipModelData.SelectedConsumedTag))//目前沒有選項卻要使用TAG,提供自動新增和標記
                        {
                            string canUsedTag = string.Empty;
                            // An existing usable tag is tried first; only when none fits is a new
                            // one created, and only if that also fails is an error shown.
                            if (!this.TryParseCanbeUsedTag(eipModelData.RowNumber, eipModelData?.ConsumedTagList, EipModel.Consumed, true, out canUsedTag))
                            {
                                MyResult<string> result = AutoCreateTag(eipModelData.RowNumber, EipModel.Consumed);
                                if (result.Result)
                                {
                                    canUsedTag = result.ReturnValue;
                                }
                                else
                                {
                                    this.ShowTagErrorMessage(eipModelData.RowNumber, EipModel.Consumed, canUsedTag);
                                }
                            }
                            // After a failed creation this assigns whatever value the failed
                            // lookup left in canUsedTag.
                            eipModelData.SelectedConsumedTag = canUsedTag;
                        }
                    }
                }
            }
            else if (e.Value != null) // 表示是產出tag的var worksheet
            {
                var dict = sender as CustomDictionary<string, GlobalVarManager>;
                this.producedVarWorkSheet = dict[e.Key].GlobalVarWorkSheetList.FirstOrDefault(item => item is EipGlobalVarWorkSheet && (item as EipGlobalVarWorkSheet).EipModel == EipModel.Produced);

                if (this.producedVarWorkSheet != null)
                {
                    // One handler per device id. The lambda captures e.Key, so a later removal
                    // from this worksheet reports the slave it belongs to, though the worksheet
                    // itself carries no id.
                    if (!_producedVarCollectionChangedDict.ContainsKey(e.Key))
                    {
                        _producedVarCollectionChangedDict.Add(e.Key, (object s, NotifyCollectionChangedEventArgs eee) =>
                        {
                            string deviceId = e.Key;
                            this.VariableWorkSheet_ProducedTag_CollectionChanged(deviceId, eee);
                        });

                        this.producedVarWorkSheet.VariableWorkSheet.CollectionChanged += _producedVarCollectionChangedDict[e.Key];
                    }

                    // Overwritten on every add, so the dictionary holds the latest produced sheet
                    // seen for each slave.
                    _producedVarWorkSheetDict[e.Key] = this.producedVarWorkSheet;

                    foreach (var item in this.producedVarWorkSheet.VariableWorkSheet)
                    {
                        AddProducedTag(e.Key, item.Name);
                        item.VariableNameChanged += Variable_ProducedTag_VariableNameChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset change nothing in the rows.
        /// </summary>
        private void VariableWorkSheet_ConsumedTag_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Tag.Variable item in e.NewItems)
                {
                    // The byte length is fixed from the data type at add time; later type changes
                    // arrive through Variable_ConsumedTag_PropertyChanged.
                    this.AddConsumedTag(item.Name, this.ConvertToByteLength(item.DataType));
                    item.VariableNameChanged += Variable_ConsumedTag_VariableNameChanged;
                    item.PropertyChanged += Variable_ConsumedTag_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Tag.Variable item in e.OldItems)
                {
                    item.VariableNameChanged -= Variable_ConsumedTag_VariableNameChanged;
                    item.PropertyChanged -= Variable_ConsumedTag_PropertyChanged;
                    this.RemoveConsumedTag(item.Name);
                }
            }
        }

        /// <summary>
        /// Reacts only to a DataType change. Example: a variable changed from INT to DINT makes its
        /// byte-length entry 4 in every row, and a live row in tag mode that selected it gets
        /// ReadLength 4.
        /// </summary>
        private void Variable_ConsumedTag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("DataType"))
            {
                var item = sender as Tag.Variable;
                foreach (var eipData in this.DataList)
                {
                    eipData.ConsumedTagByteLengthList[item.Name] = this.ConvertToByteLength(item.DataType);
                    if (eipData.IsTagEnable && eipData.SelectedConsumedTag.Equals(item.Name))
                    {
                        eipData.ReadLength = (uint)eipData.ConsumedTagByteLengthList[item.Name];
                    }
                }

                foreach (var eipData in this.BackupDataList)
                {
                    eipData.ConsumedTagByteLengthList[item.Name] = this.ConvertToByteLength(item.DataType);
                }
            }
        }

        /// <summary>
        /// curDevID is the slave id captured when the handler was registered for that worksheet.
        /// </summary>
        private void VariableWorkSheet_ProducedTag_CollectionChanged(string curDevID, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Tag.Variable item in e.NewItems)
                {
                    string deviceId;
                    // Additions look up the owning device by variable name, not curDevID. A
                    // variable with no matching device is neither listed nor subscribed for
                    // renames.
                    if (FindCorrespondingDeviceByVarName(item, out deviceId))
                    {
                        this.AddProducedTag(deviceId, item.Name);
                        item.VariableNameChanged += Variable_ProducedTag_VariableNameChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Tag.Variable item in e.OldItems)
                {
                    // Removals trust the captured id, because the removed variable may no longer
                    // resolve to a device.
                    string deviceId = curDevID;
                    item.VariableNameChanged -= Variable_ProducedTag_VariableNameChanged;
                    this.RemoveProducedTag(deviceId, item.Name);
                }
            }
        }

        /// <summary>
        /// Follows a rename of a consumed variable in both row sets. It rewrites every occurrence
        /// in each tag list, moves the byte-length entry to the new key and carries the selection
        /// over.
        /// </summary>
        private void Variable_ConsumedTag_VariableNameChanged(object sender, NameChangedEventArgs e)
        {
            var oldVar = e.OldItem;
            var newVar = e.NewItem;

            foreach (var item in DataList)
            {
                // The matching indices are collected into an array first, then each slot is
                // overwritten in place, so the list keeps its order and count.
                Array.ForEach(
                        Enumerable.Range(0, item.ConsumedTagList.Count)
                                  .Where(i => item.ConsumedTagList[i] == oldVar)
                                  .ToArray(), i =>
                                  {
                                      item.ConsumedTagList[i] = newVar;
                                  });
                DataHandling.RenameKey(item.ConsumedTagByteLengthList, oldVar, newVar);

                if (item.SelectedConsumedTag == oldVar)
                {
                    item.SelectedConsumedTag = newVar;
                }
            }

            foreach (var item in BackupDataList)
            {
                Array.ForEach(
                        Enumerable.Range(0, item.ConsumedTagList.Count)
                                  .Where(i => item.ConsumedTagList[i] == oldVar)
                                  .ToArray(), i =>
                                  {
                                      item.ConsumedTagList[i] = newVar;
                                  });
                DataHandling.RenameKey(item.ConsumedTagByteLengthList, oldVar, newVar);

                if (item.SelectedConsumedTag == oldVar)
                {
                    item.SelectedConsumedTag = newVar;
                }
            }
        }

        /// <summary>
        /// Produced tags belong to one slave, so a rename touches only rows whose selected slave is
        /// the device owning the variable; if no device is found, nothing changes.
        /// </summary>
        private void Variable_ProducedTag_VariableNameChanged(object sender, NameChangedEventArgs e)
        {
            string deviceId;
            var oldVar = e.OldItem;
            var newVar = e.NewItem;
            if (this.FindCorrespondingDeviceByVarName(sender as Tag.Variable, out deviceId))
            {
                // Unlike the consumed path, there is no byte-length map to rename for produced
                // tags.
                foreach (var item in this.DataList.Where(item => item.SelectedSlaveDeviceName.DeviceID == deviceId))
                {
                    Array.ForEach(
                        Enumerable.Range(0, item.ProducedTagList.Count)
                                  .Where(i => item.ProducedTagList[i] == oldVar)
                                  .ToArray(), i =>
                        {
                            item.ProducedTagList[i] = newVar;
                        });

                    if (item.SelectedProducedTag == oldVar)
                    {
                        item.SelectedProducedTag = newVar;
                    }
                }

                foreach (var item in this.BackupDataList.Where(item => item.SelectedSlaveDeviceName.DeviceID == deviceId))
                {
                    if (item.SelectedProducedTag == oldVar)
                    {
                        item.SelectedProducedTag = newVar;
                    }

                    Array.ForEach(
                        Enumerable.Range(0, item.ProducedTagList.Count)
                                  .Where(i => item.ProducedTagList[i] == oldVar)
                                  .ToArray(), i =>
                        {
                            item.ProducedTagList[i] = newVar;
                        });
                }
            }
        }
        #endregion

        /// <summary>
        /// Detaches the per-slave collection handler and forgets the device. If either the sheet or
        /// the handler was never recorded for the key, both dictionaries are left as they are.
        /// </summary>
        private void GlobalVarManagerDic_OnDictionaryRemoveEvent(object sender, CustomDictionary<string, GlobalVarManager>.DictChangedEventArgs<string, GlobalVarManager> e)
        {
            if (_producedVarWorkSheetDict.TryGetValue(e.Key, out GlobalVarWorkSheet sheet) && sheet?.VariableWorkSheet != null
                && _producedVarCollectionChangedDict.TryGetValue(e.Key, out NotifyCollectionChangedEventHandler eh))
            {
                // The handler is detached from the produced worksheet seen for that slave.
                sheet.VariableWorkSheet.CollectionChanged -= eh;
                // Removing the handler entry lets a later add for the same device register a fresh
                // handler.
                _producedVarCollectionChangedDict.Remove(e.Key);
                _producedVarWorkSheetDict.Remove(e.Key);
            }
        }

        /// <summary>
        /// Gives the byte size of an elementary type or of a one-dimension-counted array: DINT,
        /// UDINT and REAL give 4, INT and UINT give 2. Anything else, an elementary BOOL included,
        /// gives 0.
        /// </summary>
        private int ConvertToByteLength(DataType.BaseType datatype)
        {
            int result = 0;
            if (datatype is DataType.ElementaryType)
            {
                var eleType = datatype as DataType.ElementaryType;
                if (eleType.DataType == DataType.ElementaryDataType.DINT)
                {
                    return 4;
                }
                else if (eleType.DataType == DataType.ElementaryDataType.INT)
                {
                    return 2;
                }
                else if (eleType.DataType == DataType.ElementaryDataType.UDINT)
                {
                    return 4;
                }
                else if (eleType.DataType == DataType.ElementaryDataType.UINT)
                {
                    return 2;
                }
                else if (eleType.DataType == DataType.ElementaryDataType.REAL)
                {
                    return 4;
                }
            }
            else if (datatype is DataType.ArrayType)
            {
                var arrayType = datatype as DataType.ArrayType;
                if (arrayType.BaseType is DataType.ElementaryType)
                {
                    var eleType = arrayType.BaseType as DataType.ElementaryType;
                    // Element count is the upper bound minus the lower bound plus one, so only the
                    // first dimension counts; a declared ARRAY[0..9] gives 10
                    // elements.
                    int length = arrayType.DimensionList[0].Upper - arrayType.DimensionList[0].Lower + 1;
                    if (eleType.DataType == DataType.ElementaryDataType.BOOL)
                    {
                        // Booleans are packed eight to a byte and rounded up. ARRAY[0..9] OF BOOL
                        // has 10 elements; 10 % 8 is 2, so the result is 10 / 8 + 1 = 2 bytes,
                        // while ARRAY[0..15] gives exactly 16 / 8 = 2.
                        if (length % 8 != 0)
                        {
                            result = (length / 8) + 1;
                        }
                        else
                        {
                            result = length / 8;
                        }
                    }
                    else if (eleType.DataType == DataType.ElementaryDataType.INT)
                    {
                        // Two bytes per element, so ARRAY[0..9] OF INT gives 20.
                        result = length * 2;
                    }
                    else if (eleType.DataType == DataType.ElementaryDataType.DINT)
                    {
                        result = length * 4;
                    }
                    else if (eleType.DataType == DataType.ElementaryDataType.UINT)
                    {
                        result = length * 2;
                    }
                    else if (eleType.DataType == DataType.ElementaryDataType.UDINT)
                    {
                        result = length * 4;
                    }
                    else if (eleType.DataType == DataType.ElementaryDataType.REAL)
                    {
                        result = length * 4;
                    }
                }
            }

            // Stays 0 for array element types not listed above and for arrays whose base type is
            // not elementary.
            return result;
        }

        /// <summary>
        /// Adds a consumed tag name and its byte length to every row in both sets. The map's key is
        /// the guard, and the list and map are filled together so each listed name has a length.
        /// </summary>
        private void AddConsumedTag(string name, int byteLength)
        {
            foreach (var item in this.DataList)
            {
                if (!item.ConsumedTagByteLengthList.ContainsKey(name))
                {
                    item.ConsumedTagList.Add(name);
                    item.ConsumedTagByteLengthList.Add(name, byteLength);
                }
            }

            foreach (var item in this.BackupDataList)
            {
                if (!item.ConsumedTagByteLengthList.ContainsKey(name))
                {
                    item.ConsumedTagList.Add(name);
                    item.ConsumedTagByteLengthList.Add(name, byteLength);
                }
            }
        }

        /// <summary>
        /// Removes a consumed tag from every row in both sets. A row that had it selected is moved
        /// to another usable tag, or an error is shown and tag mode may be switched off.
        /// </summary>
        private void RemoveConsumedTag(string name)
        {
            foreach (var item in this.DataList)
            {
                // The selection is recorded before the name is removed, so the fallback search
                // runs only over the remaining tags.
                bool beingSelected = false;
                if (item.SelectedConsumedTag.Equals(name))
                {
                    beingSelected = true;
                }

                item.ConsumedTagList.Remove(name);
                item.ConsumedTagByteLengthList.Remove(name);

                if (beingSelected)//影響
                {
                    string canUsedTag = string.Empty;
                    if (this.TryParseCanbeUsedTag(item.RowNumber, item.ConsumedTagList, EipModel.Consumed, true, out canUsedTag))
                    {
                        item.SelectedConsumedTag = canUsedTag;
                    }
                    else
                    {
                        this.ShowTagErrorMessage(item.RowNumber, EipModel.Consumed, canUsedTag);
                        item.SelectedConsumedTag = canUsedTag;
                        // A live row whose only connection mode is a tag mode keeps tag mode on
                        // even without a tag. With more than one mode, or a selected non-tag mode,
                        // tag mode is turned off.
                        if (item.ConnectionModeList.Count != 1 || !item.SelectedConnectionMode.IsTagMode())
                        {
                            item.IsTagEnable = false; // 連帶影響EIP connection type
                        }
                    }
                }
            }

            foreach (var item in this.BackupDataList)
            {
                bool beingSelected = false;
                if (item.SelectedConsumedTag.Equals(name))
                {
                    beingSelected = true;
                }

                item.ConsumedTagList.Remove(name);
                item.ConsumedTagByteLengthList.Remove(name);

                if (beingSelected)//影響
                {
                    string canUsedTag = string.Empty;
                    if (this.TryParseCanbeUsedTag(item.RowNumber, item.ConsumedTagList, EipModel.Consumed, true, out canUsedTag))
                    {
                        item.SelectedConsumedTag = canUsedTag;
                    }
                    else
                    {
                        this.ShowTagErrorMessage(item.RowNumber, EipModel.Consumed, canUsedTag);
                        item.SelectedConsumedTag = canUsedTag;
                        // Backup rows leave tag mode without the connection mode check used for
                        // live rows.
                        item.IsTagEnable = false;
                    }
                }
            }
        }
        #region old methods
        private const string DELTA_VENDOR_CODE = "799";

        private PelreLin.DIAStudio.Configuration.NetworkTopology.Model.DataExNetworkInfo _dataExNetworkInfo;

        #endregion

        #region private

        /// <summary>
        /// The slash character, built once per instance.
        /// </summary>
        private readonly char SLASH = Convert.ToChar("/");

        /// <summary>
        /// Keeps the exact delegate attached to each slave's produced worksheet, keyed by device
        /// id. Detaching needs that same instance, because a newly written lambda would not match
        /// and -= would leave the old one attached.
        /// </summary>
        private Dictionary<string, NotifyCollectionChangedEventHandler> _producedVarCollectionChangedDict;

        /// <summary>
        /// Maps a slave device id to the produced worksheet seen for it.
        /// </summary>
        private Dictionary<string, GlobalVarWorkSheet> _producedVarWorkSheetDict = new Dictionary<string, GlobalVarWorkSheet>();
        #endregion
    }
}
