/*
 * Keeps the data exchange tables in step with the network topology, each table keyed by its
 * master's device ID, the master port ID and the fieldbus type. Topology events come in here to
 * rename device tree nodes, to open a table (a new one, or a new view over a view model that
 * already exists) and to delete tables or slave devices when connections or devices are removed.
 * The manager holds its state in two keyed collections: table views (_dataExchangeViewDict /
 * DicDataExchangeViewCreated) and table view models (_dataExchangeViewModelDict /
 * DicDataExchangeInstances). The delete paths remove the view model entry first, and the callers
 * then drop the view entries. The isHWScanStatus and isHWUploadStatus flags hold back some of the
 * deletion work.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        #region Network Topology -CAN & RTU & CANopen Messages

        /// <summary>
        /// Renames a device's tree node after its model changes. With a line, the node is searched
        /// under the protocol folder beneath ConnectedFolderNode; with no line, it is searched
        /// under UnconnectedFolderNode. If no node maps to the device ID, nothing changes.
        /// </summary>
        private void NetworkTopologyViewModel_ModifyTreeNodeEvent(NetworkLineInfo connectedNetworkLine, NetworkNodeInfo deviceModel)
        {
            ITreeNodeItem deleteNode = null;
            if (connectedNetworkLine != null)
            {
                // The protocol folder label is the line name followed by the interface description
                // in parentheses, for example "Line1(RS485)". It falls back to the fieldbus type
                // description when InterfaceType is null, so FieldbusType must then have a value.
                var protocolNodeName = $"{connectedNetworkLine.NetworkLineName}({(connectedNetworkLine.InterfaceType.HasValue ? connectedNetworkLine.InterfaceType.GetDescription() : connectedNetworkLine.FieldbusType.Value.GetDescription())})";
                // StartsWith is used, so a folder whose display name has extra text after the
                // label still matches. The first match wins.
                var connectedProtocolNode = ConnectedFolderNode.Nodes.FirstOrDefault(node => (node as IDisplayModel).DisplayName.StartsWith(protocolNodeName));
                if (connectedProtocolNode != null)
                {
                    // The device node is matched by MappedDeviceId with an ordinal string
                    // comparison. Children that are not NetworkTreeNode are skipped.
                    deleteNode = connectedProtocolNode.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(node => string.Equals(node.MappedDeviceId, deviceModel.DeviceId));
                }
            }
            else
            {
                // An unconnected device sits directly under the unconnected folder, so no protocol
                // folder lookup is needed.
                deleteNode = UnconnectedFolderNode.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(node => string.Equals(node.MappedDeviceId, deviceModel.DeviceId));
            }

            if (deleteNode != null)
            {
                // The new label has the form "DeviceName(ProductType)", for example
                // "Drive1(TypeA)".
                deleteNode.EditName = $"{deviceModel.DeviceName}({deviceModel.ProductType})";
            }
        }
        #endregion

        #region CreateDataExchange
        /// <summary>
        /// 当前数据交换表是否已经创建
        /// </summary>
        /// <param name="dataExNetworkInfo"></param>
        /// <returns></returns>
        internal bool NetworkTopologyViewModel_IsCurrentDataExchangeExist(DataExNetworkInfo dataExNetworkInfo)
        {
            // A null argument is a caller error. A null Master, handled next, is a normal "no
            // table" answer.
            if (dataExNetworkInfo is null)
            {
                throw new ArgumentNullException(nameof(dataExNetworkInfo));
            }
            if (dataExNetworkInfo.Master is null)
            {
                return false;
            }
            // Builds the same three-part key that creation and deletion use, so one master port
            // with one fieldbus type has at most one table.
            var key = (dataExNetworkInfo.Master.DeviceId, dataExNetworkInfo.MasterPortId, dataExNetworkInfo.FieldbusType);
            return DicDataExchangeInstances.ContainsKey(key);
        }
        /// <summary>
        /// 创建数据交换表
        /// </summary>
        /// <param name="dataExNetworkInfo"></param>
        internal void NetworkTopologyViewModel_CreateDataExchangeEvent(DataExNetworkInfo dataExNetworkInfo)
        {
            // Each failure after this point is caught below and written to the file log rather
            // than thrown to the event source.
            if (dataExNetworkInfo is null)
            {
                throw new ArgumentNullException(nameof(dataExNetworkInfo));
            }
            try
            {
                var fieldbusType = dataExNetworkInfo.FieldbusType;
                var masterModel = dataExNetworkInfo.Master;
                var masterPortId = dataExNetworkInfo.MasterPortId;
                var networkLineModel = dataExNetworkInfo.NetworkLine;
                var cANopenNetwork = dataExNetworkInfo.CANopenNetworkInfos;
                // The connected slaves are collected up front, because both creation branches and
                // the reopen path need them. Master must not be null here, unlike the existence
                // check above.
                var connectedDevModels = NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableConnectedDeviceModel(dataExNetworkInfo.FieldbusType, dataExNetworkInfo.NetworkLine, dataExNetworkInfo.Master.DeviceId).ToList();
                #region 判断是否已创建
                var key = (masterModel.DeviceId, masterPortId, fieldbusType);
                // A view already exists for this key, so the table is only reactivated and nothing
                // is rebuilt.
                if (DicDataExchangeViewCreated.TryGetValue(key, out var dataExchangeView))
                {
                    if (dataExchangeView is null)
                    {
                        // A null view entry is dropped from the view collection, and the method
                        // returns without opening a panel.
                        this._dataExchangeViewDict.Remove(key);
                    }
                    else
                    {
                        if (dataExchangeView.DataContext is NetworkConfigurationViewModel netWorkConfigurationVm)
                        {
                            // For an RTU master, devices listed in RTUMasterRelationDict are taken
                            // out of the table's own topology each time it is reopened.
                            if (fieldbusType == FieldbusType.RTUMaster)
                            {
                                var nwtopologyVM = (netWorkConfigurationVm.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;
                                var previousDevCount = nwtopologyVM.NetworkDevices.Count;
                                // Runs once per relation key, and each pass removes the first
                                // matching device. With 2 keys, at most 2 devices are removed,
                                // even if more match.
                                for (int i = 0, length = NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Keys.Count; i < length; i++)
                                {
                                    var index = nwtopologyVM.NetworkDevices.FindIndex(o => NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Keys.Contains(o.DeviceId));
                                    if (index >= 0)
                                    {
                                        nwtopologyVM.NetworkDevices.RemoveAt(index);
                                    }
                                }
                                // Connector positions are recalculated only when at least one
                                // device was actually removed.
                                if (previousDevCount != nwtopologyVM.NetworkDevices.Count)
                                {
                                    nwtopologyVM.UpdateConnectorPositionOfVerticalLines(nwtopologyVM.NetworkDevices);
                                }
                            }
                            // Slave support is rechecked only when the panel is not already
                            // docked. An open panel keeps its current state.
                            if (!UIFrameworkManager.LayoutManager.CheckDocumentPanelIsExist(key))
                            {
                                (netWorkConfigurationVm.NetworkTableView as DataExchangeTableView).ViewModel.CheckSlaveDeviceHasSupport();
                            }
                            // Re-adds the stored view for the key; this is the same view instance
                            // found above.
                            UIFrameworkManager.LayoutManager.AddDocumentPanel(DicDataExchangeViewCreated[key]);
                        }
                    }
                    return;
                }
                #endregion

                // A view model exists but no view does. A new view is built around that existing
                // model so its table data is kept.
                if (DicDataExchangeInstances.TryGetValue(key, out var dataExchangeTableViewModel))
                {
                    var dataExchangeTableView = new NetworkConfigurationView();
                    NetworkConfigurationViewModel dataExchangeTableViewModelContext = dataExchangeTableView.DataContext as NetworkConfigurationViewModel;
                    // The ContentId is the table key, which is how the layout manager's
                    // CheckDocumentPanelIsExist(key) finds this panel again.
                    dataExchangeTableViewModelContext.ContentId = key;
                    dataExchangeTableViewModelContext.DisplayName = $"{masterModel.DeviceName}_{fieldbusType.GetDescription()}_{UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable")}";
                    dataExchangeTableViewModelContext.ToolTip = dataExchangeTableViewModelContext.DisplayName;
                    var orderByList = GetOrderedConnectedDevModels(connectedDevModels);
                    // The table's own topology view is built from the ordered slave list. Unlike
                    // the new-table branch, RTU relation devices are not filtered out of the list
                    // here.
                    dataExchangeTableViewModelContext.NetworkTopologyView = NWConfigViewFactory.CreateTopologyView(_projectDevices, fieldbusType, orderByList, networkLineModel, masterPortId);
                    (dataExchangeTableViewModelContext.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.FirstOpenAfterLoadedFile = true;
                    dataExchangeTableViewModelContext.NetworkTableView = new DataExchangeTableView();
                    (dataExchangeTableViewModelContext.NetworkTableView as DataExchangeTableView).ViewModel = dataExchangeTableViewModel;
                    // Fills the existing view model's global variable dictionary with the VFD
                    // slaves' managers.
                    SetGlobalVarManager((dataExchangeTableViewModelContext.NetworkTableView as DataExchangeTableView).ViewModel.GlobalVarManagerDic, connectedDevModels);
                    SubscribeDataExchangeTableEvent((dataExchangeTableViewModelContext.NetworkTableView as DataExchangeTableView).ViewModel);
                    (dataExchangeTableViewModelContext.NetworkTableView as DataExchangeTableView).ViewModel.CheckSlaveDeviceHasSupport();
                    InitEIPLampAndMonitorAdaptor(masterModel, dataExchangeTableViewModelContext);
                    // An indexer is used, so an existing view entry for the key is replaced rather
                    // than causing an error.
                    this._dataExchangeViewDict[key] = dataExchangeTableView;
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(dataExchangeTableView);
                }
                else
                {
                    // No view model exists for the key, so a completely new table is created and
                    // registered.
                    var dataExchangeTableView = new NetworkConfigurationView();
                    NetworkConfigurationViewModel dataExchangeTableViewModelContext = dataExchangeTableView.DataContext as NetworkConfigurationViewModel;
                    dataExchangeTableViewModelContext.ContentId = key;
                    dataExchangeTableViewModelContext.DisplayName = $"{masterModel.DeviceName}_{fieldbusType.GetDescription()}_{UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable")}";
                    dataExchangeTableViewModelContext.ToolTip = dataExchangeTableViewModelContext.DisplayName;
                    var orderByList = GetOrderedConnectedDevModels(connectedDevModels);
                    // For an RTU master, each device whose ID is a key in RTUMasterRelationDict is
                    // dropped from the list before the topology view is built. One removal is made
                    // per key.
                    if (fieldbusType == FieldbusType.RTUMaster)
                    {
                        for (int i = 0, length = NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Keys.Count; i < length; i++)
                        {
                            var index = orderByList.FindIndex(o => NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Keys.Contains(o.DeviceId));
                            if (index >= 0)
                            {
                                orderByList.RemoveAt(index);
                            }
                        }
                    }
                    // The topology view is built only after the RTU filtering, so those devices
                    // never appear in it.
                    dataExchangeTableViewModelContext.NetworkTopologyView = NWConfigViewFactory.CreateTopologyView(_projectDevices, fieldbusType, orderByList, networkLineModel, masterPortId);
                    (dataExchangeTableViewModelContext.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.FirstOpenAfterLoadedFile = true;
                    // The table view and its view model come from the factory, built from the full
                    // network info.
                    dataExchangeTableViewModelContext.NetworkTableView = NWConfigViewFactory.CreateDataExchangeTableView(dataExNetworkInfo);
                    var dataExTable = dataExchangeTableViewModelContext.NetworkTableView as DataExchangeTableView;
                    // Add is used for both collections, so a key that is already present throws.
                    // The outer catch then logs it, and the table is left partly registered.
                    _dataExchangeViewModelDict.Add(key, dataExTable.ViewModel);
                    this._dataExchangeViewDict.Add(key, dataExchangeTableView);
                    SubscribeDataExchangeTableEvent(dataExTable.ViewModel);
                    // Event subscription comes before the table is filled with the connected
                    // devices.
                    NWConfigViewFactory.InitialDataExchangeTable(dataExTable, connectedDevModels);
                    SetGlobalVarManager(dataExTable.ViewModel.GlobalVarManagerDic, connectedDevModels);
                    dataExTable.ViewModel.CheckSlaveDeviceHasSupport();
                    InitEIPLampAndMonitorAdaptor(masterModel, dataExchangeTableViewModelContext);
                    // Row numbers are refreshed for this master and fieldbus after the table
                    // content exists.
                    RefreshTableRowNumberEvent(masterModel.DeviceId, fieldbusType);

                    // The start mode is set last, with the port ID passed as a string, and then
                    // the panel is docked.
                    InitialStartMode(dataExTable, masterModel.DeviceId, masterPortId.ToString());
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(dataExchangeTableView);
                    // Signals that the project has changed; this happens only when a brand-new
                    // table is created, not on a reopen.
                    IsModify?.Invoke();
                }
            }
            catch (Exception ex)
            {
                // Any failure in creating or opening a table is logged with a localized message,
                // and the table may stay partly registered.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_CREATE_DATAEX_ERROR"), ex);
            }
        }
        #endregion
        #region 获取当前已创建的数据交换表

        /// <summary>
        /// Returns a copy of the current table keys, so the caller can keep the list while tables
        /// are added or removed.
        /// </summary>
        private List<(string deviceId, int controlID, FieldbusType FieldbusType)> NetworkTopologyViewModel_GetDicDataExchangeViewListEvent()
        {
            return DicDataExchangeInstances.Keys.ToList();
        }
        #endregion
        #region 设置DataExchangeTable的GlobalVarManager
        /// <summary>
        /// Adds each connected slave that is a VfdDevice in the project to the table's dictionary,
        /// keyed by the device ID string, with that device's GlobalVarManager. A null dictionary
        /// makes this do nothing.
        /// </summary>
        private void SetGlobalVarManager(CustomDictionary<string, GlobalVarManager> globalVarManagerDic, List<NetworkNodeInfo> connectedDevModels)
        {
            if (globalVarManagerDic is null)
            {
                return;
            }
            connectedDevModels.ForEach(devModel =>
            {
                // The device ID is matched against the project device's ID.ToString(). A missing
                // device, or one that is not a VfdDevice, gives null and is skipped.
                var instance = _projectDevices.FirstOrDefault(o => string.Equals(o.ID.ToString(), devModel.DeviceId)) as Vfd.Device.VfdDevice;
                if (instance != null)
                {
                    // Depends on CustomDictionary.Add for what happens when the device ID is
                    // already present.
                    globalVarManagerDic.Add(instance.ID.ToString(), instance.GlobalVarManager);
                }
            });
        }
        #endregion

        #region SyncDeleteDataExchange
        /// <summary>
        /// Handles a deleted topology connection. While a hardware scan is running, the data
        /// exchange tables are left as they are.
        /// </summary>
        private void SyncDeleteDataExchangeEvent(IConnectionInfo deleteConnInfo, NetworkNodeInfo newNetworkNode, NetworkLineInfo nwLineModel, CANopenNetwork CANopenNetworkInfos)
        {
            if (!this.isHWScanStatus)
                SyncDeletingDataExchange(deleteConnInfo, newNetworkNode, nwLineModel);
        }
        /// <summary>
        /// 同步刪除DataExchangeTable
        /// </summary>
        private void SyncDeletingDataExchange(IConnectionInfo deleteConnInfo, NetworkNodeInfo nwNodeModel, NetworkLineInfo nwLineModel, IEnumerable<(string, int, FieldbusType)> filteredDataExDict = null)
        {
            // Errors anywhere in the sync are logged rather than thrown, so a partial deletion is
            // possible.
            try
            {
                #region 第2-1步：當要刪除Topology某個Connection時，檢查該現存的DataExchangeTable，在Topology就要把在DataExchangeTable 中掛底下的裝置移除
                // Keys of master tables deleted in this pass, so their view entries can be removed
                // after the loop.
                var removeDataExList = new List<(string deviceId, int controlID, FieldbusType FieldbusType)>();
                string filterType = string.Empty;
                // With a fieldbus type on the line, tables are filtered by type. Without one, the
                // else branch deletes tables by port.
                if (nwLineModel.FieldbusType != null)
                {
                    // An Ethernet line can carry either EIP or Modbus TCP tables, so both type
                    // names are listed. Any other line matches only its own fieldbus type.
                    if (nwLineModel.InterfaceType != InterfaceType.Ethernet)
                        filterType = nwLineModel.FieldbusType.Value.ToString();
                    else
                        filterType = $"{FieldbusType.EIPMaster},{FieldbusType.ModbusTCPMaster}";
                    IEnumerable<(string deviceId, int controlID, FieldbusType FieldbusType)> dataExCheckDict;
                    if (filteredDataExDict == null)
                    {
                        // The keys are copied to an array, so the loop is unaffected by tables it
                        // removes. A caller-supplied key set replaces this.
                        dataExCheckDict = DicDataExchangeInstances.Keys.ToArray();
                    }
                    else
                    {
                        dataExCheckDict = filteredDataExDict;
                    }
                    foreach (var key in dataExCheckDict)
                    {

                        // The filter string is split with COMMA, and each part is compared by name
                        // with the key's fieldbus type.
                        if (filterType.Split(COMMA).Any(type => string.Equals(type, key.FieldbusType.ToString())))
                        {
                            //自己是Master，刪除自己的DataExchangeTable
                            if (string.Equals(nwNodeModel.DeviceId, key.deviceId))
                            {
                                // The node is this table's master. The table is deleted only when
                                // the deleted connection used the same master port.
                                if (deleteConnInfo.PortID == key.controlID)
                                {
                                    DeleteMasterDataExchangeTable(key);
                                    RefreshTableRowNumberEvent(nwNodeModel.DeviceId, key.FieldbusType);
                                    removeDataExList.Add(key);
                                    // The line no longer needs its baud rate setting checked once
                                    // the master's table is gone.
                                    nwLineModel.IsNeedCheckBaudRateSetting = false;
                                }
                            }
                            else //自己是Slave，刪除現存DataExchange中slave Devices
                            {
                                // Slaves to drop from this table, gathered first so the device
                                // list is not changed while it is being iterated.
                                List<NetworkNodeInfo> deleteDevList = new List<NetworkNodeInfo>();
                                // Uses the table's own topology, which is separate from the main
                                // topology.
                                NetworkTopologyViewModel dataExchangeTopologyViewModel = GetDataExchangeNetworkTopologyViewModel(key);
                                if (dataExchangeTopologyViewModel != null)
                                {
                                    var nwTopologyDevices_DataExchange = dataExchangeTopologyViewModel.NetworkDevices;
                                    foreach (var model in nwTopologyDevices_DataExchange)
                                    {
                                        //數據交換表連線中的Master_PortID和deletCONN的Master_PortID相同時，取出數據交換表裡連線所對應的DeviceModel
                                        if (!string.Equals(model.DeviceId, key.deviceId) && string.Equals(model.DeviceId, nwNodeModel.DeviceId))
                                        {
                                            #region 連出去連線
                                            // 將連線裡的DeviceModel的ConnectionStatus裡對應連線 Remove掉，當連線已刪除時也須一併刪除
                                            var roConnectedFrom = model.ConnectionStatus.Connections.Find(conn => conn is DelegateConnectionInfo);
                                            // A slave reached through a delegate connection loses
                                            // that connection and is removed once its connection
                                            // list is empty. Its connector is not deleted here.
                                            if (roConnectedFrom != null)
                                            {
                                                // Removes only the first DelegateConnectionInfo
                                                // found; the device is dropped when this leaves no
                                                // connections.
                                                model.ConnectionStatus.Connections.Remove(roConnectedFrom);
                                                if (model.ConnectionStatus.Connections.Count <= 0)
                                                {
                                                    deleteDevList.Add(model);
                                                }
                                            }
                                            else
                                            {
                                                // The connector key is the connection ID, the device
                                                // ID and the port ID joined with SLASH.
                                                string keyCompactValue = $"{deleteConnInfo.ID}{SLASH}{model.DeviceId}{SLASH}{deleteConnInfo.PortID}";
                                                bool deleteConnector = dataExchangeTopologyViewModel.DeleteConnectorOfDataExchangeTopology(keyCompactValue);
                                                // Counted after the connector is deleted, so the
                                                // count shows whether the deletion left the device
                                                // with no connections.
                                                var isConnEmpty = model.ConnectionStatus.Connections.Count <= 0;
                                                // When no connector matched, the device stays in the
                                                // table untouched.
                                                if (deleteConnector)
                                                {
                                                    if (isConnEmpty)
                                                    {
                                                        deleteDevList.Add(model);
                                                        // An empty device is already queued, so the validity
                                                        // check is skipped.
                                                        continue;
                                                    }
                                                    // A device whose remaining connections are all
                                                    // invalid is removed too.
                                                    var hasValidConn = model.ConnectionStatus.Connections.Any(c => c.IsValid);
                                                    if (!hasValidConn)
                                                    {
                                                        deleteDevList.Add(model);
                                                    }
                                                }

                                            }
                                            #endregion
                                        }
                                    }
                                    // Removed devices lose their mapping to a project device, then
                                    // connector positions are redone once for the whole batch.
                                    if (deleteDevList.Count > 0)
                                    {
                                        deleteDevList.ForEach(deleteModel =>
                                        {
                                            // 將要刪除的DeviceModel對應表，以及VFD底下的訊號表也一併刪除
                                            if (dataExchangeTopologyViewModel.NetworkModelMappedIDeviceDic.ContainsKey(deleteModel))
                                            {
                                                dataExchangeTopologyViewModel.NetworkModelMappedIDeviceDic.Remove(deleteModel);
                                            }
                                            // On Ethernet the device stays in the table's topology
                                            // device list, and only its mapping is removed.
                                            if (nwLineModel.InterfaceType != InterfaceType.Ethernet)
                                            {
                                                dataExchangeTopologyViewModel.NetworkDevices.Remove(deleteModel);
                                            }
                                        });
                                        // Recalculated once for the whole batch rather than once
                                        // per removed device.
                                        dataExchangeTopologyViewModel.UpdateConnectorPositionOfVerticalLines();
                                    }
                                }
                                // Rows for the removed slaves are deleted from the table by device
                                // ID. The table view model is looked up even when the table had no
                                // topology view model.
                                var dataExchangeTableVM = GetDataExchangeTableViewModel(key);
                                if (deleteDevList.Count > 0)
                                {
                                    deleteDevList.ForEach(nwInfo =>
                                    {
                                        // Each removed device's rows go through the table's own
                                        // delete command.
                                        dataExchangeTableVM.DeleteExecute(nwInfo.DeviceId);
                                    }
                                    );
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no fieldbus type on the line, every table whose key port matches the
                    // node's PortId is deleted, whatever its fieldbus type.
                    foreach (var key in DicDataExchangeInstances.Keys.Where(k => k.portId == nwNodeModel.PortId).ToArray())
                    {
                        DeleteMasterDataExchangeTable(key);
                        removeDataExList.Add(key);
                    }
                }

                // View entries are removed only after the loop, because
                // DeleteMasterDataExchangeTable still reads them to close the panel.
                removeDataExList.ForEach(key =>
                {
                    this._dataExchangeViewDict.Remove(key);
                });
                #endregion

                #region 第2-2步：刪除Topology中的Network Device時，同時處理CANoepn配置資料
                // Deleting an RTU master connection also resets the CANopen configuration held in
                // the main topology for this node.
                if (deleteConnInfo.FieldbusType == FieldbusType.RTUMaster)
                {
                    NetworkTopologyView.NetworkTopologyViewModel.InitialCANopenConfigInfoAfterDataExchangeTableDeleted(nwNodeModel, deleteConnInfo);
                }
                #endregion
            }
            catch (Exception ex)
            {
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCDELETE_DATAEX_ERROR"), ex);
            }
        }
        #endregion
        #region SyncDeleteOnlyDataExchange
        /// <summary>
        /// Removes a device from every table, whatever its fieldbus or port. Tables where the
        /// device is master are deleted. In all other tables it is removed as a slave from the
        /// topology and from the table rows.
        /// </summary>
        private void SyncDeletingDevOnlyInDataExchange(NetworkNodeInfo nwNodeModel)
        {
            var removeDataExList = new List<(string deviceId, int controlID, FieldbusType FieldbusType)>();
            // The view model keys are copied to an array, because deleting a master table removes
            // its entry from this same dictionary.
            foreach (var key in this._dataExchangeViewModelDict.Keys.ToArray())
            {
                //自己是Master or自己是Slave，刪除現存的DataExchange中的自己
                if (string.Equals(key.deviceId, nwNodeModel.DeviceId))
                {
                    DeleteMasterDataExchangeTable(key);
                    removeDataExList.Add(key);
                }
                else
                {
                    // The device is removed from the table's topology only if it is found there,
                    // and mapping and positions are updated to match.
                    NetworkTopologyViewModel dataExchangeTopologyViewModel = GetDataExchangeNetworkTopologyViewModel(key);
                    if (dataExchangeTopologyViewModel != null)
                    {
                        var nwTopologyDevices_DataExchange = dataExchangeTopologyViewModel.NetworkDevices;
                        // Matched by DeviceId with an ordinal comparison; only the first match is
                        // removed.
                        var nwDeleteDev = nwTopologyDevices_DataExchange.FirstOrDefault(model => string.Equals(model.DeviceId, nwNodeModel.DeviceId));
                        if (nwDeleteDev != null)
                        {
                            if (nwTopologyDevices_DataExchange.Contains(nwDeleteDev))
                            {
                                nwTopologyDevices_DataExchange.Remove(nwDeleteDev);
                            }
                            if (dataExchangeTopologyViewModel.NetworkModelMappedIDeviceDic.ContainsKey(nwDeleteDev))
                            {
                                dataExchangeTopologyViewModel.NetworkModelMappedIDeviceDic.Remove(nwDeleteDev);
                            }
                            dataExchangeTopologyViewModel.UpdateConnectorPositionOfVerticalLines();
                        }
                    }
                    // The table rows are deleted even when the topology did not list the device,
                    // as long as the table view model exists.
                    var dataExchangeTableViewModel = GetDataExchangeTableViewModel(key);
                    if (dataExchangeTableViewModel != null)
                    {
                        dataExchangeTableViewModel.DeleteExecute(nwNodeModel.DeviceId);
                    }

                }

            }
            // As in the connection-based sync, view entries are dropped only after every master
            // table has been closed.
            removeDataExList.ForEach(key =>
            {
                this._dataExchangeViewDict.Remove(key);
            });
        }



        /// <summary>
        /// Closes a table's panel if it has a view, then always disposes and unregisters its view
        /// model. The view entry itself stays, so callers remove it afterwards.
        /// </summary>
        private void DeleteMasterDataExchangeTable((string deviceId, int controlID, FieldbusType FieldbusType) dataExchangeKey)
        {
            if (this._dataExchangeViewDict.TryGetValue(dataExchangeKey, out var dataExchangeView))
            {
                var dataExchangeTableViewModelContext = dataExchangeView.DataContext;
                if (dataExchangeTableViewModelContext is NetworkConfigurationViewModel nwconfig_dataExchangeVM)
                {
                    // Close is only queued on the UI dispatcher, so it runs after this method
                    // returns. Its errors are logged from within the queued action.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            nwconfig_dataExchangeVM.Close();
                        }
                        catch (Exception ex)
                        {
                            NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCUPDATE_DATAEX_ERROR"), ex);
                        }
                    }));
                    // Property-changed handlers on the table's topology view model are
                    // unsubscribed right away, before the queued close runs.
                    var topologyVM =(nwconfig_dataExchangeVM.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;
                    topologyVM.UnsubscribePropertyChangedEvent(topologyVM);
                }
            }
            // Runs even when no view was found, so a view model with no view is still cleaned up.
            DeleteDicDataExchangeInstances(dataExchangeKey);
        }
        /// <summary>
        /// Unregisters, clears and disposes a table's view model. A key with no view model does
        /// nothing.
        /// </summary>
        private void DeleteDicDataExchangeInstances((string deviceId, int controlID, FieldbusType FieldbusType) dataExchangeKey)
        {
            // Looked up by key before the entry is removed, so the instance can still be cleaned
            // up.
            var dataExchangeTableVM = GetDataExchangeTableViewModel(dataExchangeKey);
            if (dataExchangeTableVM != null)
            {
                // Removed before disposal, so lookups by this key stop finding the instance being
                // torn down.
                this._dataExchangeViewModelDict.Remove(dataExchangeKey);
                // The variable table is kept during a hardware scan or upload and cleared in all
                // other cases.
                if (!this.isHWScanStatus && !this.isHWUploadStatus)
                    dataExchangeTableVM.ClearVariableTable();
                UnsubscribeDataExchangeTableEvent(dataExchangeTableVM);
                // Disposed last, after its events are unsubscribed, so this manager no longer
                // receives events from a disposed object.
                dataExchangeTableVM.Dispose();
            }
        }
        #endregion
    }
}
