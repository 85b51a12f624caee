/*
 * View-model state for a network topology designer: the devices and lines shown on the diagram,
 * the maps from diagram nodes to project devices, selection and highlight state, and flags for the
 * load, upload, scan and copy/paste workflows. The constructor creates the node and line
 * collections and the lookup dictionaries. It then hooks RecordItemsChange to the inherited Items
 * collection, so changes to diagram items go through that handler. Commands are created on first
 * access and cached. The many events and delegate fields pass requests to other views, such as the
 * device tree, the data exchange tables and hardware configuration, and receive their answers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Network.EtherNetIP.Structure;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Eip;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer {
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, System.ComponentModel.INotifyPropertyChanged {
        #region Variable
        /// <summary>
        /// Not set here, so both stay null until a caller assigns them.
        /// </summary>
        public List<IDevice> ProjectDevices { get; set; }
        public IDevice CurrentDevice { get; set; }

        /// <summary>
        /// Dictionary of network model with mapped IDevice object
        /// </summary>
        public Dictionary<NetworkNodeInfo, IDevice> NetworkModelMappedIDeviceDic { get; private set; }

        /// <summary>
        /// Dictionary of network model with mapped General IDevice object
        /// </summary>
        private Dictionary<NetworkNodeInfo, IDevice> networkModelMappedGeneralDeviceDic = new Dictionary<NetworkNodeInfo, IDevice>();

        /// <summary>
        /// Readonly list: its reference never changes, but its contents can be added to or cleared.
        /// </summary>
        private readonly List<NetworkNodeInfo> _positionChangedDevices = new List<NetworkNodeInfo>();

        // 紀錄修改節點座標

        /// <summary>
        /// The device information of this network topology.
        /// </summary>
        public DesignerNetworkData DesignerNetworkData { get; set; }

        /// <summary>
        /// Collection of device information object for UI binding.
        /// </summary>
        public ObservableCollection<NetworkNodeInfo> NetworkDevices { get; private set; }
        /// <summary>
        /// Observable collections, so the bound diagram sees each add and remove as it happens.
        /// </summary>
        public ObservableCollection<NetworkLineInfo> NetworkLines { get; private set; }

        public NetworkTableViewModel NetworkTableViewModel { get; set; }

        /// <summary>
        /// The setter raises the change notification every time, even when the new value equals the
        /// old one. The field behind it starts as true, so the description shows by default.
        /// </summary>
        public bool IsColorDescriptionShow {
            get { return this.isColorDescriptionShow; }
            set {
                this.isColorDescriptionShow = value;
                RaisePropertyChanged("IsColorDescriptionShow");
            }
        }

        /// <summary>
        /// The setter first stores the value, then runs its side effects only while rtuEventfromNW
        /// is true. A non-null node raises ChangeSelectedDeviceEvent with its DeviceId. The
        /// data-exchange toolbar items are rebuilt even when the value is null. Setting
        /// rtuEventfromNW to false beforehand changes the selection silently.
        /// </summary>
        internal NetworkNodeInfo CurSelectedDeviceModel {
            get { return this.curSelectedDeviceModel; }
            set {
                this.curSelectedDeviceModel = value;
                if (this.curSelectedDeviceModel != null && this.rtuEventfromNW) {
                    this.ChangeSelectedDeviceEvent?.Invoke(this.curSelectedDeviceModel?.DeviceId);
                }
                if (this.rtuEventfromNW) {
                    this.CreateDataExchangeToolBarItem();
                }
            }
        }


        public NetworkLineInfo NetworkLineModelOfSelectedDevice { get; set; }

        /// <summary>
        /// Read-only and derived: the toolbar shows exactly when the view is not in data-exchange
        /// use.
        /// </summary>
        public bool IsShowToolBar {
            get { return !this.IsUsedForDataExchange; }
        }

        public bool IsDataExchangeCollectionChanged { get; set; }

        //Record the device number that is over the intervalShape
        public int? FrontDeviceIndexOfIntervalShape { get; set; }

        //Mark whether to record the intervalshape relative to the device number
        public bool HasRecordIntervalShapeIndex { get; set; }

        //Zoom in/out condition is marked as whether to reset the diagramcontainer size
        public bool NeedToResetProperty { get; set; }

        // mark whether Topology synchronous RTU UI 
        public bool IsSyncPLCSingleCardCase { get; set; } = true;

        /// <summary>
        /// Drag-and-drop sources, internal to the assembly and null until a drag or drop assigns
        /// them.
        /// </summary>
        internal DiagramShape VerticalConnDragSource { get; set; }
        internal DiagramItem DropSource { get; set; }

        /// <summary>
        /// Characters built from their Unicode code values: 44 is ',', 45 is '-', 47 is '/', 95 is
        /// '_', 40 is '(', 41 is ')' and 32 (below) is a space.
        /// </summary>
        private readonly char COMMA = Convert.ToChar(44);
        private readonly char MINUS = Convert.ToChar(45);
        private readonly char SLASH = Convert.ToChar(47);
        private readonly char UNDERSCORE = Convert.ToChar(95);
        private readonly char LEFT_PARENTHESES = Convert.ToChar(40);
        private readonly char RIGHT_PARENTHESES = Convert.ToChar(41);
        /// <summary>
        /// Internal, so other classes in the assembly can read this spacing value of 30.
        /// </summary>
        internal readonly int HORIZONTAL_LINES_SPACE = 30;
        /// <summary>
        /// Mutable starting value of 1000, unlike the readonly constants around it.
        /// </summary>
        private double currentNWLineEndPointPositionX = 1000;
        private readonly string CANOPEN_DS301_STRING = "CANopen DS301";
        private readonly char SPACE = Convert.ToChar(32);
        /// <summary>
        /// The escaped literal is a single backslash character.
        /// </summary>
        private readonly char PATH_SPILT = '\\';
        private readonly char DOT = '.';

        private bool isColorDescriptionShow = true;
        /// <summary>
        /// Public field that gates the side effects of the CurSelectedDeviceModel setter. It starts
        /// as true.
        /// </summary>
        public bool rtuEventfromNW = true;

        /// <summary>
        /// Keyed by a double value. Lookups need the exact same double, so values that differ only
        /// by rounding land on separate entries.
        /// </summary>
        internal Dictionary<double, string> defaultLines = new Dictionary<double, string>();

        /// <summary>
        /// Public mutable fields for the change-device-model and copy/paste workflows. Any holder
        /// of the view model can read or flip them.
        /// </summary>
        public int indexBeforeChangeDeviceModel;
        public bool changeDeviceModelProcess;
        public bool copyPasteProcess;

        private bool isDraw;
        /// <summary>
        /// Counter that starts at zero.
        /// </summary>
        private int exceptionRetryCount;

        private Dictionary<DiagramItem, DeviceEditType> _diagramItemClipboard;

        /// <summary>
        /// Lazily created on first read, so callers never get null. Each later read returns the
        /// same dictionary.
        /// </summary>
        internal Dictionary<DiagramItem, DeviceEditType> DiagramItemClipboard {
            get {
                if (this._diagramItemClipboard == null) {
                    this._diagramItemClipboard = new Dictionary<DiagramItem, DeviceEditType>();
                }
                return this._diagramItemClipboard;
            }
        }

        /// <summary>
        /// Backing field of CurSelectedDeviceModel. Assigning this field directly skips the event
        /// and toolbar rebuild in the setter.
        /// </summary>
        private NetworkNodeInfo curSelectedDeviceModel = null;

        public bool IsLoadedFile { get; set; }
        public bool FirstOpenAfterLoadedFile { get; set; }
        public bool FirstOpenAfterUploaded { get; set; }
        private bool isUIRefresh;

        public NetworkTopologyDesignerToolBarView NetworkTopologyDesignerToolBarView { get; set; }
        public NetworkTopologyDesignerToolBarViewModel NetworkTopologyDesignerToolBarVM { get; set; }

        /// <summary>
        /// Private setter: the dictionary is created once in the constructor and only its entries
        /// change.
        /// </summary>
        public Dictionary<IParameterItem, string> ParaMappedNwModelDict { get; private set; }

        public CANopenNetwork CANopenNetworkInfos { get; set; }
        public string CANopenMasterNodeId { get; set; }

        public Dictionary<string, string> RTUMasterRelationDict { get; private set; }

        private FileFormatRepositoy fileFormatRepositoy;

        public bool IsTopologyOnline { set; get; }

        public bool IsActiveHotKey_H { set; get; }

        /// <summary>
        /// Maps each controller module to its parameters unit. Dictionary rules apply, so adding a
        /// module that is already a key throws, while indexer assignment replaces the entry.
        /// </summary>
        private readonly Dictionary<IControllerModuleBase, IParametersUnit> _nioModuleParametersUnitMap = new Dictionary<IControllerModuleBase, IParametersUnit>();

        /// <summary>
        /// A HashSet, so highlighting the same node twice keeps one entry.
        /// </summary>
        public HashSet<PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkNodeInfo> CurHighlightedDevices { get; private set; }

        internal bool IsActiveShift { get; set; }

        public bool IsUploadingDataExchangeStatus { get; set; }
        #endregion

        #region 與TopologyUI有關事件

        /// <summary>
        /// Outgoing notifications. Each is raised only when a subscriber exists, as the
        /// null-conditional Invoke in the CurSelectedDeviceModel setter shows.
        /// </summary>
        public event Action<DataExNetworkInfo> CreateDataExchangeEvent;
        public event Action<string> ChangeSelectedDeviceEvent;
        public event Action<NetworkNodeInfo, bool> UpdateUnconnectedEDSTreeNodeEvent;
        public event Action<NetworkLineInfo> CreateTreeNodeEvent;
        public event Action<NetworkLineInfo, NetworkNodeInfo, IConnectionInfo> UpdateTreeNodeEvent;
        public event Action<NetworkLineInfo, NetworkNodeInfo> ModifyTreeNodeEvent;
        public event Action<NetworkNodeInfo> DownloadEvent;
        public event Action<NetworkNodeInfo> UploadEvent;

        public event Action<List<string>> DeleteDeviceEvent;
        public event Action<IConnectionInfo, NetworkNodeInfo, NetworkLineInfo, CANopenNetwork> SyncDeleteDataExchangeEvent;
        public event Action<IConnectionInfo, NetworkNodeInfo, NetworkLineInfo, CANopenNetwork> SyncAddDataExchangeEvent;
        public event Action<string> DataExchangeTableSaveEvent;
        /// <summary>
        /// Func-typed events return a value to the raiser. With several subscribers, the standard
        /// multicast rule returns only the last handler's result. With none, invoking through a
        /// null-conditional gives null or default.
        /// </summary>
        public event Func<Project_DataExchange> GetDataExchangeTableStructureEvent;
        public event Func<string, List<DataExNetworkDeviceInfo>> GetDataExchangeMasterListEvent;

        /// <summary>
        /// The list holds tuples of a name string, an int and a FieldbusType, in that order.
        /// </summary>
        public event Func<List<(string, int, FieldbusType)>> GetDicDataExchangeViewListEvent;
        public event Action<NetworkNodeInfo> RestoreDataExchangeTableInfoEvent;

        // Data exchange and hw configuration synchronization
        public event Action<KeyValuePair<string, int>, KeyValuePair<string, int>, string> SyncNwInfoToDataExchangeTableEvent;
        /// <summary>
        /// Data exchange and hardware configuration are kept in sync through these, each carrying
        /// the node, device or key/value pairs that changed.
        /// </summary>
        public event Action<string, string, string> SyncDeviceInfoToDataExchangeTableEvent;
        public event Action<NetworkNodeInfo, List<KeyValuePair<string, int>>> SyncMonitorAdaptorInfoToDataExchangeTableEvent;
        public event Action<NetworkNodeInfo, IDevice, List<KeyValuePair<string, int>>> SyncEIPMSNSLampInfoToDataExchangeTableEvent;

        //Network 轉拓墣圖使用
        public event Func<AddScannedDevModel, string, string> AddScannedDeviceEvent;
        public event Action<IDevice> SubscribeHwconfigSyncEvent;
        public event Action<IDevice> RecoverHwconfigSyncEvent;
        public event Func<IDevice, CommProcessManager> GetCommProcessManagerEvent;
        public event Action<IDevice, FieldbusType, IControllerModuleBase> SyncDeleteRTUToHWEvent;
        public event Action<IDevice, FieldbusType, string> SyncAddRTUToHWEvent;
   

        public event Action<IDevice, FieldbusType, IControllerModuleBase> ScannedRTUAfterAdd;
        public event Action<bool> UpdateLoadingViewEvent;
        public event Func<IDevice, IControllerModuleBase, IParametersUnit> GetRTUParameterUnitEvent;
        public event Action<IDevice, IControllerModuleBase> OpenRTUParameterViewEvent;
        /// <summary>
        /// Two routes to the same kind of answer: a tuple of a string and a description-file
        /// DeviceModel. The second also passes the IDevice, for lookups that go through its
        /// communication manager.
        /// </summary>
        public event Func<DeviceDescription, string, Tuple<string, DeviceModel>> GetVfdDevInfoEvent;
        public event Func<IDevice, DeviceDescription, string, Tuple<string, DeviceModel>> GetVfdDevInfoByCommgrEvent;

        public event Action<IDevice> SubscribeVFDCommCardSyncEvent;
        public event Action<IDevice> RecoverVFDCommCardSyncEvent;
        public event Action IsModify;

        public event Action CreateAddDeviceViewEvent;
        /// <summary>
        /// Returns an int from the subscriber.
        /// </summary>
        public event Func<int> GetProjectMaxDeviceCountEvent;

        public event Func<string, string> CheckInvalidDeviceNameInProjectEvent;
        public event Action<IDevice> OpenUpdateDeviceViewEvent;
       
        public event Action DeviceUiPositionChangedEvent;

        #endregion

        #region INotifyPropertyChanged 成员

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Action Command

        private ICommand dataExchangeCommand;
        public ICommand DataExchangeCommand {
            // Created on first read and cached, so bindings always get the same command instance.
            // The generic argument fixes the command parameter type, here DataExNetworkInfo.
            get { return dataExchangeCommand ?? (dataExchangeCommand = DelegateCommandFactory.Create<DataExNetworkInfo>(DataExchangeExecute, CanDataExchangeExecute)); }
        }

        private ICommand setMasterCommand;
        public ICommand SetMasterCommand {
            get { return this.setMasterCommand ?? (this.setMasterCommand = DelegateCommandFactory.Create<DataExNetworkInfo>(SetMasterExecute, CanSetMasterExecute)); }
        }

        private ICommand openNwScanCommand;
        public ICommand OpenNwScanCommand {
            get { return openNwScanCommand ?? (openNwScanCommand = DelegateCommandFactory.Create<NetworkNodeInfo>(OpenNwScanExecute, CanOpenNwScanExecute)); }
        }

        private ICommand quickConnectionCommand;
        public ICommand QuickConnectionCommand {
            get { return quickConnectionCommand ?? (quickConnectionCommand = DelegateCommandFactory.Create(QuickConnectionExecute, CanQuickConnectionExecute)); }
        }

        private ICommand addDeviceCommand;
        public ICommand AddDeviceCommand {
            get { return addDeviceCommand ?? (addDeviceCommand = DelegateCommandFactory.Create(AddDeviceExecute, CanAddDeviceExecute)); }
        }

        private ICommand downloadCommand;
        public ICommand DownloadCommand {
            get { return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create<NetworkNodeInfo>(DownloadExecute, CanDownloadExecute)); }
        }

        private ICommand uploadCommand;
        public ICommand UploadCommand {
            get { return uploadCommand ?? (uploadCommand = DelegateCommandFactory.Create<NetworkNodeInfo>(UploadExecute, CanUploadExecute)); }
        }

        private ICommand onlineCommand;
        public ICommand OnlineCommand {
            get { return onlineCommand ?? (onlineCommand = DelegateCommandFactory.Create<NetworkNodeInfo>(OnlineExecute, CanOnlineExecute)); }
        }

        private ICommand offlineCommand;
        public ICommand OfflineCommand {
            get { return offlineCommand ?? (offlineCommand = DelegateCommandFactory.Create<NetworkNodeInfo>(OfflineExecute, CanOfflineExecute)); }
        }

        private ICommand setMappedMasterCommand;
        public ICommand SetMappedMasterCommand {
            // The command parameter is a three-part tuple of a FieldbusType and two
            // NetworkNodeInfo values.
            get { return setMappedMasterCommand ?? (setMappedMasterCommand = DelegateCommandFactory.Create<(FieldbusType, NetworkNodeInfo, NetworkNodeInfo)>(SetMappedMasterExecute, CanSetMappedMasterExecute)); }
        }

        private ICommand onZoomInHotKeyCommand;
        public ICommand OnZoomInHotKeyCommand {
            // Created with a constant true, so the zoom commands are always executable. Unlike the
            // other commands, they have setters, so a caller can replace the cached instance.
            get { return this.onZoomInHotKeyCommand ?? (this.onZoomInHotKeyCommand = DelegateCommandFactory.Create(this.OnZoomInHotKey, true)); }
            set { this.onZoomInHotKeyCommand = value; }
        }

        private ICommand onZoomOutHotKeyCommand;
        public ICommand OnZoomOutHotKeyCommand {
            get { return this.onZoomOutHotKeyCommand ?? (this.onZoomOutHotKeyCommand = DelegateCommandFactory.Create(this.OnZoomOutHotKey, true)); }
            set { this.onZoomOutHotKeyCommand = value; }
        }

        private ICommand updateDeviceCommand;
        public ICommand UpdateDeviceCommand {
            // The update, hardware-config and servo-setting commands take an IDevice as their
            // parameter rather than a diagram node.
            get { return updateDeviceCommand ?? (updateDeviceCommand = DelegateCommandFactory.Create<IDevice>(UpdateDeviceExecute, CanUpdateDeviceExecute)); }
        }

        private ICommand openHwConfigCommand;
        public ICommand OpenHwConfigCommand {
            get { return openHwConfigCommand ?? (openHwConfigCommand = DelegateCommandFactory.Create<IDevice>(OpenHwConfigExecute, CanOpenHwConfigExecute)); }
        }

        private ICommand openServoSettingCommand;
        public ICommand OpenServoSettingCommand {
            get { return openServoSettingCommand ?? (openServoSettingCommand = DelegateCommandFactory.Create<IDevice>(OpenServoSettingExecute, CanOpenServoSettingExecute)); }
        }

        #endregion

        #region constructor & implementation of IDisposable interface

        /// <summary>
        /// The collections are created before the handler is attached, so RecordItemsChange never
        /// runs while they are still unset. Handlers registered with += stay attached until a
        /// matching -= removes them.
        /// </summary>
        public NetworkTopologyViewModel() {
            this.NetworkDevices = new ObservableCollection<NetworkNodeInfo>();
            this.NetworkLines = new ObservableCollection<NetworkLineInfo>();
            this.NetworkModelMappedIDeviceDic = new Dictionary<NetworkNodeInfo, IDevice>();

            this.ParaMappedNwModelDict = new Dictionary<IParameterItem, string>();
            this.RTUMasterRelationDict = new Dictionary<string, string>();
            this.CurHighlightedDevices = new HashSet<NetworkNodeInfo>();
            this.Items.CollectionChanged += RecordItemsChange;
        }
        #endregion

        /// <summary>
        /// Starts as false.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private ScrollViewer scrollviewer;
        private readonly int SCM_DIAGRAMCONTAINER_WIDTH = 80;

        private readonly int DATAEXCHANGE_PDOMAPPING_ALLOCATEDSTARTADDRESS;

        /// <summary>
        /// The read and write start addresses are 1000 apart: 24032 versus 25032.
        /// </summary>
        private readonly int DATAEXCHANGE_PDOMAPPING_STARTADDRESS_READ = 24032;
        private readonly int DATAEXCHANGE_PDOMAPPING_STARTADDRESS_WRITE = 25032;
        private readonly string DATAEXCHANGE_PDOMAPPING_REGISTER_TITLE = "D";
        private readonly int DATAEXCHANGE_PDOMAPPING_OFFSET;
        private bool isHwScanOrUploadCase_ClonedFunctionCard;

        /// <summary>
        /// Starts as an empty string, not null, so string operations on it are valid before any
        /// scan stores a value.
        /// </summary>
        private string temp_CANopenMasterId_BeforeHWScan = string.Empty;
        /// <summary>
        /// Keyed by an int, with a string per entry. It starts empty.
        /// </summary>
        private Dictionary<int, string> temp_DeviceFunctionCardInfo_HwScanOrUploadCase = new Dictionary<int, string>();

        private bool updateAllSlotInModel;
        private bool isSCMAppendAndParserCase;
        private bool isSetMappedMasterExecute_RTURemoveAndAddCase;

        private bool _isEIPRTUAutoAssignNwInfo;

        /// <summary>
        /// Public delegate fields, not events. Any holder can assign them, replacing every earlier
        /// handler, or invoke them directly. Each stays null until assigned, so calling it
        /// unchecked throws NullReferenceException.
        /// </summary>
        public Func<DataExNetworkInfo, bool> IsCurrentDataExchangeExistEvent;
        public Action<DataExNetworkInfo, object> RestoreDataExchangeInstanceEvent;
        /// <summary>
        /// The XElement variant restores an instance from XML content, with an extra bool flag
        /// passed through to the handler.
        /// </summary>
        public Action<DataExNetworkInfo, XElement, bool> RestoreDataExchangeInstanceEvent_CDM;
    }
}
