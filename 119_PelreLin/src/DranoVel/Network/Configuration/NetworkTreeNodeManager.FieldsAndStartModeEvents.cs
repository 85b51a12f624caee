/*
 * Part of the network tree manager that holds its views, data-exchange tables and events, and
 * keeps Modbus tables on a PLC's several ports consistent with each other. Tables are stored under
 * a (device id, port id, fieldbus type) key, and a table's view model is found either directly or
 * through the configuration view built for that key. The private handlers look up a project device
 * by id and act only when it is a PLC whose Ethernet2 mode is TCP_RTU. In that case they share one
 * start mode across all ports of a device and fieldbus, number rows continuously across ports in
 * port order, and collect download data from every port. The constructor creates the
 * upload/download and save/load managers and loads the toolbox items.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.Vfd;
using PelreLin.DranoVel.Vfd;
using DevExprezz = DevExpress.Xpf.Diagram;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication;
using Caliburn.Micro;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        private readonly char SPACE = Convert.ToChar(32);
        private readonly char LEFT_PARENTHESES = Convert.ToChar(40);
        private readonly char RIGHT_PARENTHESES = Convert.ToChar(41);
        private readonly char COMMA = Convert.ToChar(44);
        private readonly char SLASH = Convert.ToChar(47);
        private readonly string NWCONFIG_TOPOLOGY_KEY = "NWC_NetworkConfiguration_Topology";
        private readonly string ROOT = "Root";

        private NetworkConfigurationView nwconfigView = null;
        private PelreLin.DranoVel.Configuration.NetworkTopology.Designer.NetworkTopologyView nwTopologyView = null;
        private PelreLin.DranoVel.Configuration.NetworkTopology.Designer.NetworkTableView networkTableView = null;
        private DataExTableUploadDownloadManager dataExTableUploadDownloadManager = null;
        private DataExTableSaveLoadManager dataExTableSaveLoadManager = null;

        private TextBlock unConnectedFolderTextBlock = new TextBlock();
        private TextBlock connectedFolderTextBlock = new TextBlock();
        private readonly List<IDevice> _projectDevices;

        /// <summary>
        /// Created views per device, port and fieldbus; each key has at most one view, and
        /// GetDataExchangeTableViewModel falls back to these when no view model is registered for a
        /// key.
        /// </summary>
        private readonly Dictionary<(string deviceId, int portId, FieldbusType fieldbusType), FrameworkElement> _dataExchangeViewDict;
        /// <summary>
        /// View models registered directly per key; GetDataExchangeTableViewModel looks here before
        /// the view dictionary.
        /// </summary>
        private readonly Dictionary<(string deviceId, int portId, FieldbusType fieldbusType), DataExchangeTableViewModel> _dataExchangeViewModelDict;

        /// <summary>
        /// Grouped by a string key, each entry pairs a collection change with the controller module
        /// and parameter unit it belongs to.
        /// </summary>
        private Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>> needSyncSCMData
            = new Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>>();

        private List<ProdListToolBoxItem> toolboxItems = null;
        private object connectedDeviceId = null;

        private bool disposedValue = false;

        private bool isHWScanStatus = false;
        private bool isHWUploadStatus = false;

        public NetworkConfigurationView NWCONFIGView { get => nwconfigView; }
        public NetworkTopologyView NetworkTopologyView { get => nwTopologyView; }
        protected NetworkTableView NetworkTableView { get => networkTableView; }

        internal UIFramework.Modules.TreeView.TreeNodeItem NWconfigNode { get; private set; }
        internal NetworkTreeNode TopologyNode { get; private set; }
        internal NetworkTreeNode ConnectedFolderNode { get; private set; }
        internal NetworkTreeNode UnconnectedFolderNode { get; private set; }
        public IReadOnlyList<IDevice> ProjectDevices { get { return _projectDevices; } }

        /// <summary>
        /// Read-only views of the two dictionaries, so the port-scanning handlers below enumerate
        /// keys without being able to change them.
        /// </summary>
        internal IReadOnlyDictionary<(string deviceId, int portId, FieldbusType fieldbusType), FrameworkElement> DicDataExchangeViewCreated { get { return _dataExchangeViewDict; } }
        internal IReadOnlyDictionary<(string deviceId, int portId, FieldbusType fieldbusType), DataExchangeTableViewModel> DicDataExchangeInstances { get { return _dataExchangeViewModelDict; } }

        public event Action<object, ProductListEventArgs> AddDeviceTriggerEvent;
        public event Action CreateAddDeviceViewEvent;
        public event Action<string> ChangeSelectedDeviceEvent;
        public event Func<string, IDevice> GetDeviceByIdEvent;
        public event Action<List<string>> DeleteDeviceEvent;
        public event Func<AddScannedDevModel, string, string> AddScannedDeviceEvent;
        public event Action IsModify;
        public event Func<int> GetProjectMaxDeviceCountEvent;
        public event Func<string, string> CheckInvalidDeviceNameInProjectEvent;
        public event Action<IDevice> OpenUpdateDeviceViewEvent;

        public bool IsAddByScan { get; set; }
        public AddScannedDevModel AddScannedDevModel { get; set; }

        public OnlineCheckInfo OnlineCheckInfo { get; set; }

        public bool IsUploadingDataExchangeStatus { get; set; }

        public NetworkTreeNodeManager()
        {
            _projectDevices = new List<IDevice>();
            _dataExchangeViewDict = new Dictionary<(string deviceId, int portId, FieldbusType fieldbusType), FrameworkElement>();
            _dataExchangeViewModelDict = new Dictionary<(string deviceId, int portId, FieldbusType fieldbusType), DataExchangeTableViewModel>();

            // The upload/download manager gets this instance and resolves devices by id through
            // this manager's handler, so the subscription must follow its creation.
            dataExTableUploadDownloadManager = new DataExTableUploadDownloadManager(this);
            dataExTableUploadDownloadManager.GetDeviceByIdEvent += DataExTableUploadDownloadManager_GetDeviceByIdEvent;
            dataExTableSaveLoadManager = new DataExTableSaveLoadManager(this);
            InitialToolboxItems();            
        }

        /// <summary>
        /// Starts a newly shown Modbus master table with the start mode already used by another
        /// port of the same TCP_RTU PLC. For example, if this is port 1 and port 2 reports start
        /// mode 3, this table is updated to 3. Each guard returns without change when the view, its
        /// view model, the fieldbus, the device or its mode does not fit.
        /// </summary>
        private void InitialStartMode(DataExchangeTableView view, string deviceId, string portId)
        {
            if (view == null)
            {
                return;
            }

            // A view with no DataContext stops here.
            var dataExchangeTableViewModel = (DataExchangeTableViewModel)view.DataContext;
            if (dataExchangeTableViewModel == null)
            {
                return;
            }

            if (dataExchangeTableViewModel.DataExNetworkInfo.FieldbusType != FieldbusType.Modbus_Master)
            {
                return;
            }

            // Adding an empty string turns the device ID into a string, so a null ID compares as
            // empty and never matches a real device id.
            var device = _projectDevices.Find(x => string.Equals(x.ID + "", deviceId));
            if (device == null)
            {
                return;
            }

            var plcDevice = device as PLCDeviceBase;
            if(plcDevice == null || plcDevice.Ethernet2OpMode != Ethernet2_OperatingMode.TCP_RTU)
            {
                return;
            }

            // Download data is gathered from every port's table, and each result is checked for
            // Modbus TCP info.
            var allProcessInfos = GetAllTableEvent(deviceId, portId, dataExchangeTableViewModel.DataExNetworkInfo.FieldbusType);
            // -1 means no other port was found, since a real start mode is later stored in a byte.
            int syncStartMode = -1;
            for (int i = 0; i < allProcessInfos.Count; i++)
            {
                var dataExtableInfo = allProcessInfos[i] as DataExTableInfo;
                if (dataExtableInfo != null)
                {
                    var modbusTCPInfo = dataExtableInfo.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                    if (modbusTCPInfo != null)
                    {
                        // Only a table from a different master port supplies the mode; the first
                        // such table in port order wins.
                        if (modbusTCPInfo.MasterPortIndex.ToString() != portId)
                        {
                            syncStartMode = modbusTCPInfo.StartMode;
                            break;
                        }
                    }
                }
            }

            // With no other port found, the table keeps its own start mode.
            if (syncStartMode != -1)
            {
                dataExchangeTableViewModel.IDataExchangeTableManager.UpdateStartMode((byte)syncStartMode);
            }
        }

        /// <summary>
        /// Gives each port's table a row-number offset so rows count on across the ports of one
        /// TCP_RTU PLC and fieldbus. For example, port 1 with 5 rows starts at 0 and port 2 then
        /// starts at 5.
        /// </summary>
        private void RefreshTableRowNumberEvent(string currentDeviceID, FieldbusType currentFieldbusType)
        {
            if (currentFieldbusType == FieldbusType.UnKnown)
            {
                return;
            }

            var device = _projectDevices.Find(x => string.Equals(x.ID + "", currentDeviceID));
            if (device == null)
            {
                return;
            }

            var plcDevice = device as PLCDeviceBase;
            if (plcDevice == null || plcDevice.Ethernet2OpMode != Ethernet2_OperatingMode.TCP_RTU)
            {
                return;
            }

            // Port id is unique within one device and fieldbus, because the full key is unique, so
            // Add cannot hit a duplicate here.
            Dictionary<int, DataExchangeTableViewModel> tempCacheDict = new Dictionary<int, DataExchangeTableViewModel>();

            foreach (var key in DicDataExchangeInstances.Keys)
            {
                if (string.Equals(key.deviceId, currentDeviceID) && key.fieldbusType == currentFieldbusType)
                {
                    var instance = GetDataExchangeTableViewModel(key);
                    if (instance != null)
                    {
                        tempCacheDict.Add(key.portId, instance);
                    }

                }
            }

            int rowNumberOffsetBase = 0;
            // Sorting by port id fixes the numbering order regardless of dictionary enumeration
            // order.
            foreach (var item in tempCacheDict.OrderBy(x => x.Key))
            {
                item.Value.RefreshRowNumberByMultiPort(rowNumberOffsetBase);
                // The next port starts after this table's row count.
                rowNumberOffsetBase += item.Value.GetQuantityOfDataExchangeTable();
            }
        }

        /// <summary>
        /// Collects one download result per table of the given device and fieldbus, ordered by port
        /// id. A device that is not found gives an empty list.
        /// </summary>
        private List<object> GetAllTableEvent(string currentDeviceID, string currentPortID, FieldbusType currentFieldbusType)
        {
            List<object> allTable = new List<object>();
            var device = _projectDevices.Find(x => string.Equals(x.ID + "", currentDeviceID));
            if (device == null)
            {
                return allTable;
            }

            Dictionary<int, DataExchangeTableViewModel> tempCacheDict = new Dictionary<int, DataExchangeTableViewModel>();
            foreach (var key in DicDataExchangeInstances.Keys)
            {
                if (string.Equals(key.deviceId, currentDeviceID) && key.fieldbusType == currentFieldbusType)
                {
                    var instance = GetDataExchangeTableViewModel(key);
                    if (instance != null)
                    {
                        tempCacheDict.Add(key.portId, instance);
                        // On reaching the requested port, the scan stops if the fieldbus is
                        // unknown or the device is not a TCP_RTU PLC. Only the tables enumerated
                        // up to and including that port are then kept. For a TCP_RTU PLC the scan
                        // continues through all ports.
                        if (key.portId.ToString() == currentPortID)
                        {
                            if (currentFieldbusType == FieldbusType.UnKnown)
                            {
                                break;
                            }

                            var plcDevice = device as PLCDeviceBase;
                            if (plcDevice == null)
                            {
                                break;
                            }

                            if (plcDevice.Ethernet2OpMode != Ethernet2_OperatingMode.TCP_RTU)
                            {
                                break;
                            }
                        }

                    }

                }

            }

            foreach (var item in tempCacheDict.OrderBy(x => x.Key))
            {
                // DataExDownloadExecute fills its out parameter, and that value is the item added
                // to the result. InitialStartMode reads these items as DataExTableInfo.
                var operataionID = default(object);
                item.Value.DataExDownloadExecute(out operataionID);
                allTable.Add(operataionID);
            }

            return allTable;
        }

        /// <summary>
        /// Returns the PLC's Ethernet2 mode. When no device matches, or the device is not a
        /// PLCDeviceBase, it returns the enum's default value.
        /// </summary>
        private Ethernet2_OperatingMode GetEthernet2OperatingModeEvent(string currentDeviceID)
        {
            var key = default(Ethernet2_OperatingMode);
            var device = _projectDevices.Find(x => string.Equals(x.ID + "", currentDeviceID));
            if (device == null)
            {
                return key;
            }

            var plcDevice = device as PLCDeviceBase;
            if (plcDevice != null)
            {
                return plcDevice.Ethernet2OpMode;
            }

            return key;
        }

        /// <summary>
        /// Applies one start mode to every Modbus master table of the device on a TCP_RTU PLC,
        /// including the table whose change raised the event. Other fieldbus types and non-PLC
        /// devices are ignored.
        /// </summary>
        private void SyncMultiPortStartModeEvent(string currentDeviceID, FieldbusType currentFieldbusType, byte startMode)
        {
            if (currentFieldbusType != FieldbusType.Modbus_Master)
            {
                return;
            }

            var device = _projectDevices.Find(x => string.Equals(x.ID+"", currentDeviceID));
            if (device == null)
            {
                return;
            }

            var plcDevice = device as PLCDeviceBase;
            if (plcDevice == null || plcDevice.Ethernet2OpMode != Ethernet2_OperatingMode.TCP_RTU)
            {
                return;
            }

            foreach (var key in DicDataExchangeInstances.Keys)
            {
                if (string.Equals(key.deviceId, currentDeviceID) && key.fieldbusType == currentFieldbusType)
                {
                    var dataExchangeTableViewModel = GetDataExchangeTableViewModel(key);
                    if(dataExchangeTableViewModel != null)
                    {
                        // Keys whose view model cannot be resolved are skipped, so those ports
                        // keep their previous start mode.
                        dataExchangeTableViewModel.IDataExchangeTableManager.UpdateStartMode(startMode);
                    }       
                }
            }
        }

        /// <summary>
        /// Resolves a key to its topology view model through the created configuration view only.
        /// It returns null when no view exists, when the DataContext is not a
        /// NetworkConfigurationViewModel, or when its topology view is not a NetworkTopologyView.
        /// </summary>
        private NetworkTopologyViewModel GetDataExchangeNetworkTopologyViewModel((string deviceId, int portId, FieldbusType fieldbusType) key)
        {
            if (DicDataExchangeViewCreated.TryGetValue(key, out FrameworkElement fe))
            {
                var networkConfigurationViewModel = fe.DataContext as NetworkConfigurationViewModel;
                if (networkConfigurationViewModel == null)
                {
                    return null;
                }

                var networkTopologyView = networkConfigurationViewModel.NetworkTopologyView as NetworkTopologyView;
                if (networkTopologyView == null)
                {
                    return null;
                }

                return networkTopologyView.NetworkTopologyViewModel;
            }

            return null;
        }

        /// <summary>
        /// A registered view model takes precedence over one found through a created view. Null
        /// means neither source yields a DataExchangeTableViewModel for the key.
        /// </summary>
        private DataExchangeTableViewModel GetDataExchangeTableViewModel((string deviceId, int portId, FieldbusType fieldbusType) key)
        {
            if (DicDataExchangeInstances.TryGetValue(key, out DataExchangeTableViewModel dataExchangeTableViewModel))
            {
                return dataExchangeTableViewModel;
            }

            if (DicDataExchangeViewCreated.TryGetValue(key, out FrameworkElement fe))
            {
                var networkConfigurationViewModel = fe.DataContext as NetworkConfigurationViewModel;
                if(networkConfigurationViewModel == null)
                {
                    return null;
                }

                // The table must be a DataExchangeTableView for its ViewModel to be read; any
                // other table view type gives null.
                var dataExchangeTableView = networkConfigurationViewModel.NetworkTableView as DataExchangeTableView;
                if(dataExchangeTableView == null)
                {
                    return null;
                }

                return dataExchangeTableView.ViewModel;
            }

            return null;
        }

        /// <summary>
        /// The list is set to an empty list first, then replaced by the network-device product
        /// nodes. The load is wrapped in Time.Measure under the label "InitialToolboxItems".
        /// </summary>
        private void InitialToolboxItems()
        {
            toolboxItems = new List<ProdListToolBoxItem>();
            Time.Measure(() =>
            {
                toolboxItems = ProductListManager.GetAllNodes(ProductNodeType.NetworkDevice);
            }, "InitialToolboxItems");
        }
    }
}
