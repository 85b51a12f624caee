/*
 * Hosts one data-exchange table document for a single fieldbus network. At construction it picks a
 * Modbus, Modbus TCP V2, EtherNet/IP or CANopen view, and keeps that view's view model as the
 * shared IDataExchangeTableManager. Most public methods delegate to that manager, while a few cast
 * ContentView to the concrete view according to FieldbusType. Events raised by the manager are
 * re-raised through this class's own events, so outer code subscribes here once whatever the table
 * type. Online mode adds a one-second DispatcherTimer that republishes the latest cached online
 * snapshot, and Dispose detaches the handlers and drops the view.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen;
using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Threading;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

/// 每次上下线时需做ViewModel的上下线
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public partial class DataExchangeTableViewModel : DocumentPanelViewModel, ICommandRerouter, IDisposable
    {
        #region propertise

        /// <summary>
        /// Created in the constructor with a one-second interval but started only by
        /// OnlineModeTrigger(true), and stopped when going offline.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Holds the view built in the constructor. Other members cast it to the concrete view type
        /// that matches FieldbusType, so those casts depend on the view type chosen there.
        /// </summary>
        public object ContentView
        {
            get { return GetProperty<object>(() => ContentView);}
            set { SetProperty<object>(() => ContentView, value); }
        }

        /// <summary>
        /// Set in the constructor to the view's own view model and cleared in Dispose; most calls
        /// in this class are delegated through it.
        /// </summary>
        public IDataExchangeTableManager IDataExchangeTableManager
        {
            get { return GetProperty(() => this.IDataExchangeTableManager); }
            set { SetProperty(() => this.IDataExchangeTableManager, value); }
        }

        /// <summary>
        /// Fixed at construction; its FieldbusType and DataExchStructVersion select the view and
        /// every type-specific branch below.
        /// </summary>
        public DataExNetworkInfo DataExNetworkInfo { get; private set; }

        /// <summary>
        /// Reads and writes the dictionary on the concrete view model behind ContentView, chosen by
        /// FieldbusType. For Modbus TCP only the V2 view holds one, so the getter returns null and
        /// the setter does nothing when ContentView is the classic view. For plain Modbus or any
        /// other type the getter returns null and the setter ignores the value.
        /// </summary>
        public CustomDictionary<string, GlobalVarManager> GlobalVarManagerDic
        {
            get
            {
                if (DataExNetworkInfo.FieldbusType == FieldbusType.EtherNetIP)
                    return (ContentView as EIPTableView).ViewModel.GlobalVarManagerDic;
                else if (DataExNetworkInfo.FieldbusType == FieldbusType.CANopen)
                    return (ContentView as CANopenTableView).ViewModel.GlobalVarManagerDic;
                else if (DataExNetworkInfo.FieldbusType == FieldbusType.ModbusTcp)
                    return (ContentView as ModbusTcpTableView_V2)?.ViewModel.IModbusTableManager.GlobalVarManagerDic;
                else
                    return null;
            }
            set
            {
                if (DataExNetworkInfo.FieldbusType == FieldbusType.EtherNetIP)
                    (ContentView as EIPTableView).ViewModel.GlobalVarManagerDic = value;
                else if (DataExNetworkInfo.FieldbusType == FieldbusType.CANopen)
                    (ContentView as CANopenTableView).ViewModel.GlobalVarManagerDic = value;
                else if (DataExNetworkInfo.FieldbusType == FieldbusType.ModbusTcp && ContentView is ModbusTcpTableView_V2 modbusTcpTableView)
                    modbusTcpTableView.ViewModel.IModbusTableManager.GlobalVarManagerDic = value;
            }
        }
        #endregion

        #region 上下線Event

        /// <summary>
        /// 上下線後更新的Event
        /// </summary>
        public event Action<KeyValuePair<ValueTuple<string, int, FieldbusType>, ObservableCollection<OnlineData>>> OnlineStatusEvent;

        /// <summary>
        /// Newest snapshot received from the manager while online, which the timer republishes.
        /// Until the first status event arrives it is the default pair, whose collection is null.
        /// </summary>
        private KeyValuePair<ValueTuple<string, int, FieldbusType>, ObservableCollection<OnlineData>> onlineDataInfo;

        public event Action OnDataChangedEvent;
               
        public event Func<string, string> GetCPUNameOfTheModuleEvent;

        public event Action<string, FieldbusType> RefreshTableRowNumberEvent;

        public event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;

        public event Action<string, FieldbusType, byte> SyncMultiPortStartModeEvent;

        public event Func<string, Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the view for the network's fieldbus type and wires the manager's events to the
        /// forwarding handlers below. Which events get wired differs by type: two for Modbus TCP
        /// V2, five for plain Modbus and classic Modbus TCP, four for EtherNet/IP (no CPU-name
        /// lookup), and only the data-changed event for CANopen.
        /// </summary>
        public DataExchangeTableViewModel(DataExNetworkInfo dataExNetworkInfo)
        {
            DataExNetworkInfo = dataExNetworkInfo;

            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);

            switch (DataExNetworkInfo.FieldbusType)
            {
                case FieldbusType.ModbusTcp:

                    // Modbus TCP with the V2 structure version uses the V2 view and returns early,
                    // so the row-number, table-list and Ethernet2 lookups are not wired for it.
                    // Any other version falls through to the classic Modbus view.
                    if (dataExNetworkInfo.DataExchStructVersion == DataExchangeTable.Modbus.ModbusTcpTable_V2.DataExchangeStructureVersion)
                    {
                        ContentView = Modbus.ModbusTcpTableView_V2.Create();
                        this.IDataExchangeTableManager = (ContentView as Modbus.ModbusTcpTableView_V2).ViewModel;
                        this.IDataExchangeTableManager.OnDataChangedEvent += ViewModel_OnDataChangedEvent;
                        this.IDataExchangeTableManager.GetCPUNameOfTheModuleEvent += ViewModel_GetCPUNameOfTheModuleEvent;
                        return;
                    }

                    ContentView = Modbus.ModbusTableView.Create();
                    this.IDataExchangeTableManager = (ContentView as Modbus.ModbusTableView).ViewModel;
                    this.IDataExchangeTableManager.OnDataChangedEvent += ViewModel_OnDataChangedEvent;
                    this.IDataExchangeTableManager.GetCPUNameOfTheModuleEvent += ViewModel_GetCPUNameOfTheModuleEvent;
                    this.IDataExchangeTableManager.RefreshTableRowNumberEvent += ViewModel_RefreshTableRowNumberEvent;
                    this.IDataExchangeTableManager.GetAllTableEvent += ViewModel_GetAllTableEvent;
                    this.IDataExchangeTableManager.GetEthernet2OperatingModeEvent += ViewModel_GetEthernet2OperatingMode;
                    break;
                case FieldbusType.Modbus:
                    ContentView = Modbus.ModbusTableView.Create();
                    this.IDataExchangeTableManager = (ContentView as Modbus.ModbusTableView).ViewModel;
                    this.IDataExchangeTableManager.OnDataChangedEvent += ViewModel_OnDataChangedEvent;
                    this.IDataExchangeTableManager.GetCPUNameOfTheModuleEvent += ViewModel_GetCPUNameOfTheModuleEvent;
                    this.IDataExchangeTableManager.RefreshTableRowNumberEvent += ViewModel_RefreshTableRowNumberEvent;
                    this.IDataExchangeTableManager.GetAllTableEvent += ViewModel_GetAllTableEvent;
                    this.IDataExchangeTableManager.GetEthernet2OperatingModeEvent += ViewModel_GetEthernet2OperatingMode;
                    break;
                case FieldbusType.EtherNetIP:
                    ContentView = EIPTableView.Create();
                    this.IDataExchangeTableManager = (ContentView as EIPTableView).ViewModel;
                    this.IDataExchangeTableManager.OnDataChangedEvent += ViewModel_OnDataChangedEvent;
                    this.IDataExchangeTableManager.RefreshTableRowNumberEvent += ViewModel_RefreshTableRowNumberEvent;
                    this.IDataExchangeTableManager.GetAllTableEvent += ViewModel_GetAllTableEvent;
                    this.IDataExchangeTableManager.GetEthernet2OperatingModeEvent += ViewModel_GetEthernet2OperatingMode;
                    break;
                case FieldbusType.CANopen:
                    ContentView = CANopenTableView.Create();
                    this.IDataExchangeTableManager = (ContentView as CANopenTableView).ViewModel;
                    this.IDataExchangeTableManager.OnDataChangedEvent += ViewModel_OnDataChangedEvent;
                    break;
                // Any other fieldbus type throws, so no instance is built for an unsupported type.
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion

        #region Function

        /// <summary>
        /// 根據選定的Device初始化DataExchange的TabItem內的Table
        /// </summary>
        /// <param name="connectedDevModels"></param>
        public void InitialDataExchangeTable(List<NetworkNodeInfo> connectedDevModels)
        {
            switch (DataExNetworkInfo.FieldbusType)
            {
                case FieldbusType.ModbusTcp:
                case FieldbusType.Modbus:
                    // Both Modbus flavours use the same version check the constructor applies to
                    // Modbus TCP. The V2 view is initialised and returns without the multi-port
                    // subscription. For the classic view, the start-mode event lives on the
                    // table's inner IModbusTableManager rather than on IDataExchangeTableManager,
                    // so it is subscribed after initialisation and removed again in Dispose.
                    if (DataExNetworkInfo.DataExchStructVersion == ModbusTcpTable_V2.DataExchangeStructureVersion)
                    {
                        (ContentView as ModbusTcpTableView_V2).InitialDataExchangeTable(DataExNetworkInfo, connectedDevModels);
                        return;
                    }

                    (ContentView as ModbusTableView).InitialDataExchangeTable(DataExNetworkInfo, connectedDevModels);

                    ((ContentView as ModbusTableView).DataContext as ModbusTableViewModel).IModbusTableManager.SyncMultiPortStartModeEvent += IModbusTableManager_SyncMultiPortStartModeEvent;
                    break;
                case FieldbusType.EtherNetIP:
                    (ContentView as EIPTableView).InitialDataExchangeTable(DataExNetworkInfo, connectedDevModels);
                    break;
                case FieldbusType.CANopen:
                    (ContentView as CANopenTableView).InitialDataExchangeTable(DataExNetworkInfo, connectedDevModels);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 監聽上下線優先讀取緩存
        /// </summary>
        private void ViewModel_OnlineStatusEvent(KeyValuePair<ValueTuple<string, int, FieldbusType>, ObservableCollection<OnlineData>> OnlineDataInfo) => onlineDataInfo = OnlineDataInfo;

        /// <summary>
        /// 上下線後每秒執行一次更新值
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e) => OnlineStatusEvent?.Invoke(onlineDataInfo);
       
        /// <summary>
        /// 當資料改變時觸發
        /// </summary>
        private void ViewModel_OnDataChangedEvent() => OnDataChangedEvent?.Invoke();

        /// <summary>
        /// 取得模組所屬CPU的名稱
        /// </summary>
        /// <param name="moduleID">設備ID</param>
        private string ViewModel_GetCPUNameOfTheModuleEvent(string moduleID) => GetCPUNameOfTheModuleEvent?.Invoke(moduleID);

        /// <summary>
        /// Forwards the manager's request unchanged; with no outer subscriber nothing happens.
        /// </summary>
        private void ViewModel_RefreshTableRowNumberEvent(string deviceID, FieldbusType fieldbusType) => RefreshTableRowNumberEvent?.Invoke(deviceID, fieldbusType);

        /// <summary>
        /// Returns null when nobody subscribes to GetAllTableEvent, so the manager receives null
        /// instead of a list.
        /// </summary>
        private List<object> ViewModel_GetAllTableEvent(string deviceID, string portID, FieldbusType fieldbusType) => GetAllTableEvent?.Invoke(deviceID, portID, fieldbusType);

        /// <summary>
        /// Subscribed only for the classic Modbus view in InitialDataExchangeTable; passes the
        /// start mode through to outer listeners.
        /// </summary>
        private void IModbusTableManager_SyncMultiPortStartModeEvent(string deviceID, FieldbusType fieldbusType, byte startMode) => SyncMultiPortStartModeEvent?.Invoke(deviceID, fieldbusType, startMode);

        /// <summary>
        /// 取得設定的 Master 或 Slave Device 的 Ethernet2的工作模式
        /// </summary>
        private Ethernet2_OperatingMode ViewModel_GetEthernet2OperatingMode(string deviceID) => GetEthernet2OperatingModeEvent == null ? default : GetEthernet2OperatingModeEvent(deviceID);

        /// <summary>
        /// 是否可新增至數據交互裡
        /// </summary>
        /// <param name="networkNodeInfo"></param>
        public bool CanAddExecute(NetworkNodeInfo networkNodeInfo) => this.IDataExchangeTableManager.CanAddExecute(networkNodeInfo);

        /// <summary>
        /// CANopen goes straight to its concrete view model because that call also takes the
        /// CANopen network information. Other types go through the manager and ignore
        /// CANopenNetworkInfos.
        /// </summary>
        public void AddExecute(NetworkNodeInfo networkNodeInfo, Communication.CommProcessMgr.CANopenNetwork CANopenNetworkInfos = null)
        {
            if (DataExNetworkInfo.FieldbusType == FieldbusType.CANopen)
            {
                (ContentView as CANopenTableView).ViewModel.AddExecute(networkNodeInfo, CANopenNetworkInfos);
            }
            else
            {
                this.IDataExchangeTableManager.AddExecute(networkNodeInfo);
            }
        }

        public void DeleteExecute(string deviceID) => this.IDataExchangeTableManager.DeleteExecute(deviceID);

        public bool DataExDownloadExecute(out Object outputData) => this.IDataExchangeTableManager.DataExDownloadExecute(out outputData);

        public void DataExRecoverUploadDataExecute(Communication.CommProcessMgr.DataExTableInfo dataInfo) => this.IDataExchangeTableManager.DataExRecoverUploadDataExecute(dataInfo);

        /// <summary>
        /// The ref values are filled in by the manager; this class reads or changes none of them.
        /// </summary>
        public void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType) => this.IDataExchangeTableManager.GetMasterDeviceInfo(ref deviceId, ref portID, ref deviceName, ref fieldbusType);

        public void AppendXml(object source) => this.IDataExchangeTableManager.AppendXml(source);

        public object GetDataExchangeProjectStructure() => this.IDataExchangeTableManager.GetProjectstructure();

        public void LoadXml(object source) => this.IDataExchangeTableManager.LoadXml(source);

        public void Load(object source) => this.IDataExchangeTableManager.Load(source);

        /// <summary>
        /// Acts only for plain Modbus; for every other fieldbus type, Modbus TCP included, the call
        /// does nothing.
        /// </summary>
        public void LoadXmlForSCM_ChangeRackCase(object source)
        {
            // 此Func的功能與LoadXml()相同，但此Func為SCM變更插槽數量且轉移既有資料的特殊case要求特別訂定的
            if (DataExNetworkInfo.FieldbusType == FieldbusType.Modbus)
            {
                (ContentView as ModbusTableView).ViewModel.LoadXmlForSCM_ChangeRackCase(source);
            }
        }

        /// <summary>
        /// Unlike UpdateDeviceName below, this call has no null check, so it expects the manager to
        /// exist, which stops being true after Dispose.
        /// </summary>
        public void UpdateNwInfo(string devID, int portID, string newNwInfo) => this.IDataExchangeTableManager.UpdateNwInfo(devID, portID, newNwInfo);

        public void UpdateDeviceName(string deviceID, string deviceName) => this.IDataExchangeTableManager?.UpdateDeviceName(deviceID, deviceName);

        public void OnlineModeTrigger(bool isOnline, Communication.CommProcessMgr.CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null)
        {
            // Going online removes the tick handler before adding it, so repeated online calls
            // leave exactly one handler, and then starts the timer. The manager's
            // OnlineStatusEvent only stores the newest snapshot, and each one-second tick raises
            // OnlineStatusEvent with whatever was stored last. Outer listeners therefore see one
            // update per second however often the manager reports, e.g. three manager reports
            // within a second produce one event carrying the third.
            if (isOnline)
            {
                if (timer != null)
                {
                    timer.Tick -= Timer_Tick;
                    timer.Tick += Timer_Tick;
                    timer.Start();
                }
                    

                if (this.IDataExchangeTableManager != null)
                    this.IDataExchangeTableManager.OnlineStatusEvent += ViewModel_OnlineStatusEvent;
            }
            else
            {
                // Going offline stops the timer and detaches the caching handler, so nothing more
                // is republished; the last cached snapshot stays in the field.
                timer?.Stop();
                if (this.IDataExchangeTableManager != null)
                    this.IDataExchangeTableManager.OnlineStatusEvent -= ViewModel_OnlineStatusEvent;
            }

            // The manager is switched after the local timer and handler in both directions, and
            // the call is skipped when the manager is null.
            this.IDataExchangeTableManager?.OnlineModeTrigger(isOnline, CommunicationProcessMgr, DeviceInfoObject);
        }

        public bool IsTheSameConfigSettingFromDevice(Communication.CommProcessMgr.CommProcessManager CommunicationProcessMgr) => this.IDataExchangeTableManager.IsTheSameConfigSettingFromDevice(CommunicationProcessMgr);

        /// <summary>
        /// Only EtherNet/IP and CANopen have work here and it differs between them; both Modbus
        /// types do nothing.
        /// </summary>
        public void ClearVariableTable()
        {
            // 去註冊同Launch全域變數編輯器的其他裝置間之事件處理機制
            if (DataExNetworkInfo.FieldbusType == FieldbusType.EtherNetIP)
                (ContentView as EIPTableView).ViewModel.UnsubscribeGlobalVarManagerEvent();
            // 清除變數檢視表內容
            else if (DataExNetworkInfo.FieldbusType == FieldbusType.CANopen)
                (ContentView as CANopenTableView).ViewModel.ClearVariableTable();
        }
        #endregion

        #region Interface
        /// <summary>
        /// Commands go to the view's DataContext when it implements ICommandRerouter; otherwise
        /// null is returned. The cast expects ContentView to be a UserControl.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return (ContentView as UserControl).DataContext is ICommandRerouter commandRerouter ?
                commandRerouter.GetCommandHandler(command) :
                null;
        }

        /// <summary>
        /// newDeviceID defaults to an empty string, not null, and reaches the manager as given.
        /// </summary>
        public void UpdateDataInfo(string oldDeviceID, string newDeviceID = "") => this.IDataExchangeTableManager.UpdateDataInfo(oldDeviceID, newDeviceID);

        /// <summary>
        /// 此功能為EIP檢查從站設備是否為選擇CPU類型模塊(連調功能),讓連線網路節點裡是否為選擇CPU類型模塊的設備進行檢查</para>
        /// deviceID為空值時, 就判斷所有連線網路節點裡是否有選擇CPU類型模塊的設備</para>
        /// deviceID不為空值時, 只檢查deviceID並加入ErrorList
        /// </summary>
        /// <param name="deviceID">選填參數,決定是否只檢查特定連線網路節點</param>
        public void CheckSlaveDeviceHasSupport(string deviceID = null)
        {
            // Only EtherNet/IP tables run this check; for other fieldbus types the call does
            // nothing.
            if (DataExNetworkInfo.FieldbusType == FieldbusType.EtherNetIP)
            {
                (ContentView as EIPTableView).ViewModel.CheckSlaveDeviceHasSupport(deviceID);
            }
        }

        /// <summary>
        /// 用於刪除設備狀態中的特定數據交換表格
        /// </summary>
        public void DeleteAllConnectionsInSpecifyDataExchangeTable() => this.IDataExchangeTableManager?.DeleteAllConnections();

        /// <summary>
        /// The connections (rows) of an EtherNet/IP or CANopen table; a Modbus table lists none (used by 119).
        /// </summary>
        public IEnumerable<object> Connections
        {
            get
            {
                // Each read builds a fresh sequence. EIP rows are cast to object lazily and
                // CANopen's list is returned as is. Any other manager, or a null manager after
                // Dispose, yields a new empty array.
                if (this.IDataExchangeTableManager is EIPTableViewModel eipTable)
                    return System.Linq.Enumerable.Cast<object>(eipTable.DataList);
                if (this.IDataExchangeTableManager is CANopenTableViewModel canopenTable)
                    return canopenTable.DataList;
                return new object[0];
            }
        }

        /// <summary>
        /// Returns 0 after Dispose or whenever no manager is set, otherwise the manager's count.
        /// </summary>
        public int GetQuantityOfDataExchangeTable()
        {
            if (this.IDataExchangeTableManager == null)
                return 0;

            return this.IDataExchangeTableManager.GetQuantityOfDataExchangeTable();
        }

        /// <summary>
        /// Does nothing when no manager is set.
        /// </summary>
        public void RefreshRowNumberByMultiPort(int quantity) => this.IDataExchangeTableManager?.RefreshRowNumberByMultiPort(quantity);
       
        /// <summary> 
        /// Release the managed resources when it has been disposed 
        /// </summary> 
        /// <param name="disposing">dispose the managed resource or not</param> 
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns a second call into a no-op, whether it comes from Dispose() or
            // the finalizer.
            if (!disposedValue)
            {
                // Only the explicit Dispose path touches other objects; the finalizer path only
                // marks the instance disposed.
                if (disposing)
                {
                    if (DataExNetworkInfo.FieldbusType == FieldbusType.Modbus || DataExNetworkInfo.FieldbusType == FieldbusType.ModbusTcp)
                    {
                        // The as-cast yields null for the V2 view, so only the classic Modbus view
                        // has its start-mode handler removed, matching where
                        // InitialDataExchangeTable added it.
                        if ((ContentView as ModbusTableView)?.DataContext is ModbusTableViewModel modbusTableViewModel)
                        {
                            modbusTableViewModel.IModbusTableManager.SyncMultiPortStartModeEvent -= IModbusTableManager_SyncMultiPortStartModeEvent;
                        }
                    }                    
                    if (this.IDataExchangeTableManager != null)
                    {
                        // Connections are deleted while this object's handlers are still attached.
                        // Removing a handler that was never added, such as the CPU-name lookup on
                        // CANopen, is a no-op in C#, so one removal list serves every fieldbus
                        // type.
                        this.IDataExchangeTableManager.DeleteAllConnections();
                        this.IDataExchangeTableManager.OnDataChangedEvent -= ViewModel_OnDataChangedEvent;
                        this.IDataExchangeTableManager.GetCPUNameOfTheModuleEvent -= ViewModel_GetCPUNameOfTheModuleEvent;
                        this.IDataExchangeTableManager.RefreshTableRowNumberEvent -= ViewModel_RefreshTableRowNumberEvent;
                        this.IDataExchangeTableManager.GetAllTableEvent -= ViewModel_GetAllTableEvent;
                        this.IDataExchangeTableManager.GetEthernet2OperatingModeEvent -= ViewModel_GetEthernet2OperatingMode;
                    }
                    // With the manager and view nulled, delegating calls guarded by ?. or a null
                    // test become no-ops, while unguarded ones throw.
                    this.IDataExchangeTableManager = null;
                    this.ContentView = null;
                    base.Dispose();
                }
                disposedValue = true;
            }
        }

        /// <summary> 
        /// Destructor, does not need to modify the code 
        /// </summary> 
        ~DataExchangeTableViewModel()
        {
            // Passes false so the finalizer never reaches the manager or the view.
            Dispose(false);
        }

        /// <summary> 
        /// Release resources, does not need to modify the code 
        /// </summary> 
        public void Dispose() => Dispose(true);
        #endregion
        #region Private member
        private bool disposedValue = false; // Detect redundant calls
        #endregion
    }
}
