/*
 * Restores saved data exchange tables for a device in the network topology, keeps the table view
 * models' events wired to this manager, and reflects online state and network info edits back onto
 * the topology drawing. Tables are keyed everywhere by a tuple of master device ID string, port ID
 * and fieldbus type, and that same key is used to look up views, view models and the topology
 * shown beside each table. ParseSpecifyDataExchangeTable sets the IsMaster flags on connected
 * devices before it builds a key from them, so the flag pass must run first. Online status and CPU
 * name lookups run through the WPF dispatcher because they touch topology view models.
 */
namespace PelreLin.DranoVel.Network.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using Caliburn.Micro;

    using PelreLin.DranoVel.Common.Utility;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
    using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
    using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
    using PelreLin.DranoVel.Configuration.DataExchangeTable;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
    using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.PLC;
    using PelreLin.DranoVel.PLC.Devices;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.Product;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
using System.Xml.Linq;

    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        /// <summary>
        /// Rebuilds the tables of the target device from the given XML. It finds the target node,
        /// walks each of its connections and each connected port, and marks the target as the
        /// line's master. For every master port not in CANopen remote mode, it drops any existing
        /// entry for that key, checks the XML for a matching table, then restores and loads it.
        /// Returns true when the device is not found or nothing matches, and false only when an
        /// exception was caught and logged.
        /// </summary>
        private bool ParseSpecifyDataExchangeTable(object inTargetDeviceID, XElement xElement)
        {
            try
            {
                // The ID is compared as a string, so an int or Guid target ID works only if its
                // ToString form equals the node's DeviceId; a null target throws here and is
                // reported as false by the catch.
                var networkNodeInfo = NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(devModel => string.Equals(devModel.DeviceId, inTargetDeviceID.ToString()));

                if (networkNodeInfo != null)
                {
                    //獲取目標頁面進線上的所有設備
                    foreach (var eachConnection in networkNodeInfo.ConnectionStatus.Connections)
                    {
                        // When no line has this connection's ID, networkLineInfo is null and is
                        // passed on unchanged to the connected device lookup and to
                        // RestoreDataExchangeInstance.
                        var networkLineInfo = NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == eachConnection.ID);
                        var connectionedDevices = NetworkTopologyView.NetworkTopologyViewModel.GetConnectedDeviceModel(networkLineInfo);

                        // The master flags are reset for every port info, not once per line; for a
                        // line with devices A (the target), B and C, A ends up with IsMaster true
                        // and B and C with false.
                        foreach (var networkInfo in eachConnection.ConnectedPortInfoCollection)
                        {
                            //設置進線上的所有設備'IsMaster'
                            foreach (var devModel in connectionedDevices)
                            {
                                // 確保目標節點是存在NetworkTopoloy上的設備
                                if (NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.Any(s => string.Equals(s.DeviceId, devModel.DeviceId)))
                                {
                                    // 若目標設備與當前檢查中的設備相同，則進行修改
                                    devModel.IsMaster = string.Equals(devModel.DeviceId, networkNodeInfo.DeviceId);
                                }
                            }

                            // 目前的解法所能處理的是目標節點為 Master 或 具備同時為一個 Master 與一個 Slave 的 Bridge
                            // 原因是因為為了避免與原有的 UpdateDataExchange 檢查方法相衝突，因此這邊才以不同方式來進行解法處理。

                            //確認Port上的連線設備是否為指定Port的master
                            if (networkInfo.IsMaster && !NetworkTopologyView.NetworkTopologyViewModel.CheckASCANopenWorkingModeIsRemote(networkInfo.FieldbusType, networkNodeInfo))
                            {
                                var networkType = networkInfo.FieldbusType;
                                var devNodes = connectionedDevices.ToList();
                                var portID = eachConnection.PortID;
                                // Only the target's ID can set IsMaster, so masterNode is the
                                // target when it is on this line; otherwise Find returns null, the
                                // key below throws, and the method returns false through the
                                // catch.
                                var masterNode = devNodes.Find(device => device.IsMaster);

                                // 確認當前DataEx表格是否已經創建，若有則進行清空後再備份Instance回原本的清單
                                var newPair = (masterNode.DeviceId, portID, networkType);
                                // Clearing stale entries first means the restore below registers a
                                // fresh view and instance under the same (master ID, port,
                                // fieldbus type) key.
                                if (DicDataExchangeViewCreated.ContainsKey(newPair))
                                {
                                    //清除現存與 Post Project Read時未被設置網路參數過的Device Icon，Data表格做準備
                                    //之後再重新追加先後順序後併入原本的排序
                                    _dataExchangeViewDict.Remove(newPair);
                                }
                                if (DicDataExchangeInstances.ContainsKey(newPair))
                                {
                                    //清除現存的DataExchangeTable，做準備
                                    _dataExchangeViewModelDict.Remove(newPair);
                                }

                                //從該農場頁面進線恢復Data表格會需用到CANopenNetworkInfos設定網路訊息，所以在此額外抓出來做儲存井後面做恢復
                                var useCANopenNetworkInfos = NetworkTopologyView.NetworkTopologyViewModel.CANopenNetworkInfos != null;

                                // 確認 Xml 中是否存在對應 PortID 與 networkType 的 DataExchange
                                var findType = false;
                                var tableXml = xElement;
                                // Only direct children are scanned, and the first child whose
                                // PortID and FieldbusType attributes match the string forms of the
                                // current port and type ends the search; for example, port 2
                                // matches an attribute value of "2".
                                foreach (var xml in tableXml.Elements())
                                {
                                    if (xml != null
                                        && xml.Attribute(DataExchangeTableOpenXMLTag.PortID) != null
                                        && xml.Attribute(DataExchangeTableOpenXMLTag.PortID).Value == portID.ToString()
                                        && xml != null
                                        && xml.Attribute(DataExchangeTableOpenXMLTag.FieldbusType) != null
                                        && xml.Attribute(DataExchangeTableOpenXMLTag.FieldbusType).Value == networkType.ToString())
                                    {
                                        findType = true;
                                        break;
                                    }
                                }

                                //針對在Xml確實有對應的DataExTable的情形
                                if (findType)
                                {
                                    // 根據 Master Device ID 與 PortID、FieldbusType 重建 DataExchangeTableModel
                                    RestoreDataExchangeInstance(networkType, devNodes, portID, networkLineInfo, (useCANopenNetworkInfos ? NetworkTopologyView.NetworkTopologyViewModel.CANopenNetworkInfos : null));

                                    // 重建 DataExchangeTable
                                    var isDataExOpen = dataExTableSaveLoadManager.LoadDataExchangeTableForSCM_Case(tableXml, inTargetDeviceID.ToString());
                                    // Descendants are visited in document order, so att is the
                                    // first PortID in the whole XML; if tables for ports 1 and 2
                                    // appear in that order, only the pass for port 1 can
                                    // highlight.
                                    var att = tableXml.Descendants().Attributes().FirstOrDefault(s => s.Name == "PortID");
                                    if (isDataExOpen && att?.Value == portID.ToString())
                                    {
                                        // The port is highlighted under the target ID passed in,
                                        // not under masterNode, though both are the same device
                                        // whenever this point is reached.
                                        NetworkTopologyView.NetworkTopologyViewModel.HighlightCreateDataExchangeTablePort(networkType.ToString(), portID, inTargetDeviceID.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The localized restore error text is logged together with the exception, and the
                // caller only sees the false return.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_RESTORE_DATAEX_ERROR"), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Highlights the port of every table that has a view model, reading each key as fieldbus
        /// type (Item3), port (Item2) and master ID (Item1); a null topology view model does
        /// nothing.
        /// </summary>
        private void UpdateHighlightCreateDataExchangeTablePort(IDictionary<(string, Int32, FieldbusType), DataExchangeTableViewModel> dicDataExchangeInstances, NetworkTopologyViewModel networkTopologyViewModel)
        {
            if (networkTopologyViewModel != null)
            {
                foreach (var eachKeyPair in dicDataExchangeInstances.Keys)
                {
                    var key = eachKeyPair;
                    networkTopologyViewModel.HighlightCreateDataExchangeTablePort(key.Item3.ToString(), key.Item2, key.Item1);
                }
            }
        }

        /// <summary>
        /// Same highlighting as the overload above, but driven by the keys of the created table
        /// views instead of the view models.
        /// </summary>
        private void UpdateHighlightCreateDataExchangeTablePort(IDictionary<(string, Int32, FieldbusType), FrameworkElement> dicDataExchangeViewCreated, NetworkTopologyViewModel networkTopologyViewModel)
        {
            if (networkTopologyViewModel != null)
            {
                foreach (var eachKeyPair in dicDataExchangeViewCreated.Keys)
                {
                    var key = eachKeyPair;
                    networkTopologyViewModel.HighlightCreateDataExchangeTablePort(key.Item3.ToString(), key.Item2, key.Item1);
                }
            }
        }

        /// <summary>
        /// Matches the new node to a project device by its ID string and re-subscribes that
        /// device's info events, unsubscribing first; a node with no matching project device is
        /// ignored.
        /// </summary>
        private void NetworkTopologyViewModel_RestoreDataExchangeTableInfoEvent(NetworkNodeInfo newNetworkNode)
        {
            var matchingDevice = ProjectDevices.FirstOrDefault(x => x.ID.ToString().Equals(newNetworkNode.DeviceId));
            if (matchingDevice != null)
            {
                UnSubscribeDataExTableInfoEvent(matchingDevice);
                //訂閱雙方反制方法
                SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent(matchingDevice);
            }
        }

        private void SubscribeDataExchangeTableEvent(DataExchangeTableViewModel viewModel)
        {
            // Removing the handlers before adding them keeps one subscription per handler when
            // this is called more than once for the same view model, since removing an unattached
            // handler has no effect.
            UnsubscribeDataExchangeTableEvent(viewModel);
            viewModel.OnDataChangedEvent += DataExchangeTableVM_OnDataChangedEvent;
            viewModel.GetCPUNameOfTheModuleEvent += DataExchangeTableVM_GetCPUNameOfTheModuleEvent;

            viewModel.RefreshTableRowNumberEvent += RefreshTableRowNumberEvent;
            viewModel.GetAllTableEvent += GetAllTableEvent;

            viewModel.SyncMultiPortStartModeEvent += SyncMultiPortStartModeEvent;
            viewModel.GetEthernet2OperatingModeEvent += GetEthernet2OperatingModeEvent;
        }

        private void UnsubscribeDataExchangeTableEvent(DataExchangeTableViewModel viewModel)
        {
            viewModel.OnDataChangedEvent -= DataExchangeTableVM_OnDataChangedEvent;
            viewModel.GetCPUNameOfTheModuleEvent -= DataExchangeTableVM_GetCPUNameOfTheModuleEvent;

            viewModel.RefreshTableRowNumberEvent -= RefreshTableRowNumberEvent;
            viewModel.GetAllTableEvent -= GetAllTableEvent;

            viewModel.SyncMultiPortStartModeEvent -= SyncMultiPortStartModeEvent;
            viewModel.GetEthernet2OperatingModeEvent -= GetEthernet2OperatingModeEvent;
        }

        /// <summary>
        /// Queued with BeginInvoke, so it returns at once and the body runs later on the UI thread.
        /// Only keys with a created table view are handled. When the master device is online and
        /// the topology is in data exchange use, each online entry highlights its line; when the
        /// master is offline or not found, the stored highlight data is cleared.
        /// </summary>
        private void DataExchangeTableVM_OnlineStatusEvent(KeyValuePair<(string, Int32, FieldbusType), ObservableCollection<OnlineData>> onlineDataInfo)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var networkPair = onlineDataInfo.Key;
                var masterDevID = networkPair.Item1;
                if (DicDataExchangeViewCreated.ContainsKey(networkPair))
                {
                    var networkTopologyViewModel = GetDataExchangeNetworkTopologyViewModel(networkPair);

                    if (networkTopologyViewModel == null)
                    {
                        // No topology is registered for this table, so there is nothing to
                        // highlight or clear.
                        return;
                    }

                    var masterDevice = _projectDevices.Find(dev => dev.ID.ToString() == masterDevID);

                    if (masterDevice != null && masterDevice.IsOnLine)
                    {
                        //DataEx Table在使用中才會被執行
                        if (networkTopologyViewModel.IsUsedForDataExchange)
                        {
                            foreach (var eachOnlineData in onlineDataInfo.Value)
                            {
                                networkTopologyViewModel.HighlightSpecifiedVerticalLine(eachOnlineData.DeviceID, eachOnlineData.Port.ToString(), eachOnlineData.ConnectionStatus);
                            }
                        }
                    }
                    else
                    {
                        //若Device不在Online狀態，則清除Highlight Line的儲存資料
                        networkTopologyViewModel.ClearHighlightDuplicate(null);
                    }
                }
            }));
        }

        /// <summary>
        /// Forwards any table data change to the IsModify subscribers; with no subscribers it does
        /// nothing.
        /// </summary>
        private void DataExchangeTableVM_OnDataChangedEvent()
        {
            IsModify?.Invoke();
        }

        /// <summary>
        /// Returns the name of the node listed as MasterIdOfModule for the given module node, or an
        /// empty string when the view is missing or either lookup fails.
        /// </summary>
        private string DataExchangeTableVM_GetCPUNameOfTheModuleEvent(string moduleID)
        {
            var cpuName = string.Empty;

            if (NetworkTopologyView != null)
            {
                // Wait blocks the caller until the dispatcher has run the lookup, so cpuName has
                // been set by the closure before it is returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var networkDevices = ((NetworkTopologyView.DataContext) as NetworkTopologyViewModel).NetworkDevices;
                    var networkNodeInfo = networkDevices?.FirstOrDefault(item => string.Equals(item.DeviceId, moduleID));

                    if (networkNodeInfo != null)
                    {
                        var networkNodeInfo2 = networkDevices?.FirstOrDefault(item => string.Equals(item.DeviceId, networkNodeInfo.MasterIdOfModule));
                        if (networkNodeInfo2 != null)
                        {
                            cpuName = networkNodeInfo2.DeviceName;
                        }
                    }
                })).Wait();
            }

            return cpuName;
        }

        /// <summary>
        /// Applies a network info change to every table whose master ID and port match masterPair,
        /// whatever its fieldbus type. For example, master ("M", 1) updates the keys ("M", 1, X)
        /// and ("M", 1, Y) but not ("M", 2, X). Each match updates both the port label in its
        /// topology and the rows of its table view model.
        /// </summary>
        private void NetworkTopologyViewModel_SyncNwInfoToDataExchangeTableEvent(KeyValuePair<string, Int32> masterPair, KeyValuePair<string, Int32> slavePair, string newNwInfo)
        {
            //Single Master Multiple Slave Case，有可能同個Port上會有多個Device竊用，但DataExchange Table只會記錄其中一個Device ID
            //在此擷取出對應到targetDeviceID的所有實體DataExchangeTable做統一的更新
            foreach (var eachTablePair in DicDataExchangeInstances.Keys.Where(s => string.Equals(s.Item1, masterPair.Key) && s.Item2 == masterPair.Value))
            {
                var nwTopoView = GetDataExchangeNetworkTopologyViewModel(eachTablePair);

                // The topology label changes only while that topology is in data exchange use, but
                // the table below is updated either way.
                if (nwTopoView != null && nwTopoView.IsUsedForDataExchange)
                {
                    //更新Port上的NwInfo
                    nwTopoView.UpdatePortUIInNetworkTopology($"{slavePair.Key}{SLASH}{slavePair.Value}", newNwInfo);
                }

                var dataExListViewModel = GetDataExchangeTableViewModel(eachTablePair);

                if (dataExListViewModel != null)
                {
                    dataExListViewModel.UpdateNwInfo(slavePair.Key, slavePair.Value, newNwInfo);
                }
            }
        }

        /// <summary>
        /// Hands out this manager itself as the tree node manager interface.
        /// </summary>
        public INetworkTreeNodeManager NetworkTreeNodeManager_GetTreeNodeManager()
        {
            return this;
        }

        /// <summary>
        /// Prepares the online view of a data exchange table for a master node. It starts online
        /// mode on the table with the communication objects of the owning device, refreshes the EIP
        /// status lamps of each device in the table's topology, then attaches or detaches the
        /// online status handler to match master.IsOnline.
        /// </summary>
        private void InitEIPLampAndMonitorAdaptor(NetworkNodeInfo master, NetworkConfigurationViewModel nwconfig_dataExchangeVM)
        {
            //init online lamp
            IDevice device = null;
            // A node with no MasterIdOfModule is a device in its own right; otherwise the project
            // device of its master is used for the online state and communication objects.
            if (string.IsNullOrEmpty(master.MasterIdOfModule))
            {
                device = _projectDevices.Find(dev => string.Equals(dev.ID.ToString(), master.DeviceId));
            }
            else
            {
                device = _projectDevices.Find(dev => string.Equals(dev.ID.ToString(), master.MasterIdOfModule));
            }

            // Both as-casts yield null when the device is not a PLCDeviceBase, and those nulls are
            // passed to OnlineModeTrigger as they are.
            var connectionObj = (device as PLCDeviceBase)?.ProgrammingProjectFunction.DeviceInfoObject as DeviceInfoObject;
            var connection = (device as PLCDeviceBase)?.CommunicationProcessMgr as CommProcessManager;
            (nwconfig_dataExchangeVM.NetworkTableView as DataExchangeTableView).ViewModel.OnlineModeTrigger(device.IsOnLine, connection, connectionObj);

            // deviceStatus is the main topology, while networkTopologyViewModel is the topology
            // inside the data exchange view; lamp state is taken from the first for each device
            // shown in the second.
            var deviceStatus = (NetworkTopologyView.DataContext) as NetworkTopologyViewModel;
            var networkTopologyViewModel = (nwconfig_dataExchangeVM.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;

            //init eip online lamp
            foreach (var dataExTableDev in networkTopologyViewModel?.NetworkDevices)
            {
                var mainDev = deviceStatus?.NetworkDevices.FirstOrDefault(x => string.Equals(x.DeviceId, dataExTableDev.DeviceId));
                IDevice enetObj = _projectDevices.Find(dev => string.Equals(dev.ID.ToString(), mainDev.DeviceId));
                // When the ID belongs to no project device, the general device of that network
                // node is used for the lamp instead.
                IDevice enetObj2 = enetObj ?? deviceStatus?.GetGeneralDeviceByNetworkNodeInfoID(mainDev.DeviceId);
                networkTopologyViewModel.UpdateEIPMSNSLampUI(mainDev, enetObj2);
            }

            // Online status events are handled only while the master is online; going offline
            // clears the stored highlight data and removes the handler.
            if (master.IsOnline)
            {
                (nwconfig_dataExchangeVM.NetworkTableView as DataExchangeTableView).ViewModel.OnlineStatusEvent += DataExchangeTableVM_OnlineStatusEvent;
            }
            else
            {
                // 離線狀態下不需偵測狀態，清除Highlight Line的儲存資料
                networkTopologyViewModel.ClearHighlightDuplicate(null);
                (nwconfig_dataExchangeVM.NetworkTableView as DataExchangeTableView).ViewModel.OnlineStatusEvent -= DataExchangeTableVM_OnlineStatusEvent;
            }
        }

        /// <summary>
        /// Passes the lookup on to GetDeviceByIdEvent and returns null when it has no subscribers.
        /// </summary>
        private IDevice DataExTableUploadDownloadManager_GetDeviceByIdEvent(string id)
        {
            return GetDeviceByIdEvent?.Invoke(id);
        }

        /// <summary>
        /// The selected node is not used; the global download command runs only when it is
        /// registered and CanExecute(null) allows it.
        /// </summary>
        private void DownloadDeviceEvent(NetworkNodeInfo selectedDeviceModel)
        {
            var downloadCmd = IoC.Get<ICommandManager>().GetCommand(typeof(DownloadCommand));
            if (downloadCmd != null && downloadCmd.Command.CanExecute(null))
            {
                downloadCmd.Command.Execute(null);
            }
        }

        /// <summary>
        /// Works like DownloadDeviceEvent but runs the global upload command, again ignoring the
        /// selected node.
        /// </summary>
        private void UploadDeviceEvent(NetworkNodeInfo selectedDeviceModel)
        {
            var uploadCmd = IoC.Get<ICommandManager>().GetCommand(typeof(UploadCommand));
            if (uploadCmd != null && uploadCmd.Command.CanExecute(null))
            {
                uploadCmd.Command.Execute(null);
            }
        }
    }
}
