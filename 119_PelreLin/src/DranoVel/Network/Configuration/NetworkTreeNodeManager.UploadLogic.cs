/*
 * Rebuilds the network configuration in the topology view after a project upload from a device.
 * RecoverNetworkConfigAfterUpload drops empty upload entries and stores the rest in shared fields.
 * It then clears every data-exchange table on the UI thread and queues
 * AddNewDataExchangeTablesToRestoreDataExchangeInstance, which matches entries to the master's
 * ports and restores tables whose key is not yet present. RecoverNetworkConfigAfterCANopenUpload
 * handles a CANopen upload on its own path: it rebuilds the device's CANopen line, with a yes/no
 * prompt for the CANopen master and without one for other devices, then recovers each slave and
 * creates the CANopen table if it is missing. RecoverTopologyConnectionAfterUpload applies the
 * upload manager's per-device entries and then empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Configuration.CommonModel;
using System.Windows;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.Configuration.DataExchangeTable;


namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, 
        PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.IDataExTableInfo
    {
        #region Upload Logic
        /// <summary>
        /// Restores data-exchange tables for each connection of the master node from the uploaded
        /// entries. Which entries belong to a connection depends on the controller module. For
        /// ASSCM modules it takes non-CPU/NIO entries on that port whose slot equals the module
        /// index. For DVPEN02SL modules it takes non-CPU/NIO entries on that port whose slot equals
        /// the target slot from GetModuleLocation. Otherwise it takes CPU/NIO entries on that port.
        /// A null master model leaves everything unchanged.
        /// </summary>
        private void AddNewDataExchangeTablesToRestoreDataExchangeInstance(string cpuDeviceId, string masterDevId, NetworkNodeInfo masterModel, 
            Dictionary<UploadKeyModel, UploadInfoModel> dataExLists)
        {
            if (masterModel == null)
            {
                return;
            }

            foreach (IConnectionInfo connInfo in masterModel.ConnectionStatus.Connections)
            {
                List<KeyValuePair<UploadKeyModel, UploadInfoModel>> targetDataExLists = new List<KeyValuePair<UploadKeyModel, UploadInfoModel>>();
                if (masterModel.ControllerModule.IsASSCMModule)
                {
                    //some master do not in dataex lists
                    targetDataExLists = dataExLists.Where(pair => (pair.Key.isCPUorNIO == false) && (pair.Key.MasterPortId == connInfo.PortID) && (pair.Key.SlotNo == masterModel.ControllerModule.Index)).ToList();
                }
                else if (masterModel.ControllerModule.IsDVPEN02SLModule)
                {
                    //Ethernet Port will put SlotNo in NetworkLine
                    foreach(var dataExInfo in dataExLists.Where(pair => (pair.Key.isCPUorNIO == false) && (pair.Key.MasterPortId == connInfo.PortID)))
                    {
                        int startSlot, targetSlot;
                        // Only the target slot is compared with each entry's slot; the start slot
                        // is not used.
                        masterModel.ControllerModule.GetModuleLocation(out startSlot, out targetSlot);
                        if (targetSlot == dataExInfo.Key.SlotNo)
                        {
                            targetDataExLists.Add(dataExInfo);
                        }
                    }
                }
                else
                {
                    // Example: with entries on ports 1 and 2, a connection whose PortID is 2 picks
                    // only the CPU/NIO entries whose MasterPortId is 2.
                    targetDataExLists = dataExLists.Where(pair => (pair.Key.isCPUorNIO == true) && (pair.Key.MasterPortId == connInfo.PortID)).ToList();  
                }

                foreach (var fcInfo in targetDataExLists)
                {
                    FieldbusType fcType = fcInfo.Key.FieldbusType;
                    // The key takes the entry's port, which the filters above have already made
                    // equal to connInfo.PortID. The same tuple is used for the
                    // DicDataExchangeInstances check and for GetDataExchangeTableViewModel.
                    var dex = (deviceId: masterDevId, portId: fcInfo.Key.MasterPortId, fdieldbusType: fcType);
                    // An existing table for this device, port and fieldbus type is left untouched,
                    // so no uploaded content is written into it.
                    if (!this.DicDataExchangeInstances.ContainsKey(dex))
                    {
                        // The line is matched on the connection's ID, not its port. Without a
                        // matching line the entry is skipped, and nothing is restored or
                        // highlighted for it.
                        var networkLineModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(
                                line => line.NetworkLineID == connInfo.ID);
                        if (networkLineModel != null)
                        {
                            var networkModels = this.NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableConnectedDeviceModel(
                                fcType, networkLineModel, masterDevId)
                                .ToList();

                            foreach (var deviceNode in networkModels)
                            {
                                // Only the node whose DeviceId equals masterDevId is marked
                                // master; every other connected device is explicitly set to
                                // non-master.
                                deviceNode.IsMaster = string.Equals(deviceNode.DeviceId, masterDevId);
                            }

                            // The instance is restored before its table view model is looked up.
                            // If no view model is found, the uploaded content for this entry is
                            // not written, but the port is still highlighted.
                            this.RestoreDataExchangeInstance(fcType, networkModels, connInfo.PortID, networkLineModel, null);

                            var tableViewModel = this.GetDataExchangeTableViewModel(dex);
                            if (tableViewModel != null)
                            {
                                this.dataExTableUploadDownloadManager.RestoreDataExchangeTable(cpuDeviceId, fcInfo.Key, tableViewModel);
                            }

                            this.NetworkTopologyView.NetworkTopologyViewModel.HighlightCreateDataExchangeTablePort(fcInfo.Key.FieldbusType.ToString(),
                                connInfo.PortID, masterDevId);
                        }

                    }
                }
            }

        }

        // Closes every data-exchange table and drops its view, so an upload restores into an empty set.
        private void ClearAllDataExchangeTables()
        {
            // The keys are copied into a list first, so the loop does not enumerate a dictionary
            // that the deletions may change.
            foreach (var key in this.DicDataExchangeInstances.Keys.Union(this.DicDataExchangeViewCreated.Keys).ToList())
            {
                DeleteMasterDataExchangeTable(key);
                this._dataExchangeViewDict.Remove(key);
            }
        }

        /// <summary>
        /// Entry point after an upload. recoverSuccess is true when at least one non-null entry was
        /// found and the restore was queued. It is null when there were none and only highlights
        /// are refreshed, and false when an exception was thrown here. Example: three entries, one
        /// with a null value, give dataExCounts 2 and true.
        /// </summary>
        internal void RecoverNetworkConfigAfterUpload(string cpuMasterDevId, Dictionary<UploadKeyModel, UploadInfoModel> uploadSlaveDeviceDict, out bool? recoverSuccess)
        {
            try
            {
                // Entries with a null value carry nothing to restore and are dropped before
                // counting.
                var dataExLists = uploadSlaveDeviceDict.Where(pair => pair.Value != null).ToDictionary(p => p.Key, p => p.Value);
                int dataExCounts = dataExLists.Count;
                List<Tuple<string, string>> matchInfoMessageList = new List<Tuple<string, string>>();
                // Kept for RecoverNetworkCfgAfterUploadSuccessed, which reads them from the fields.
                this.cpuMasterDevId = cpuMasterDevId; this.dataExLists = dataExLists; this.dataExCounts = dataExCounts; this.matchInfoMessageList = matchInfoMessageList;

                // Wait blocks until the dispatcher has run the clearing, so all tables are gone
                // before the restore is queued behind it.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ClearAllDataExchangeTables();
                })).Wait();

                if (dataExCounts > 0)
                {
                    // This restore is queued without waiting, so recoverSuccess = true reports
                    // that the restore was scheduled, not that it has finished.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The CPU master's ID is passed both as the CPU device and as the master
                        // device. Its node info is looked up when the queued action runs.
                        this.AddNewDataExchangeTablesToRestoreDataExchangeInstance(cpuMasterDevId, cpuMasterDevId,
                            this.NetworkTopologyView.NetworkTopologyViewModel.GetNetworkNodeInfo(cpuMasterDevId), dataExLists);
                    }));
                    recoverSuccess = true;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        NetworkTopologyView.NetworkTopologyViewModel.RefreshHighlightInformation(HelperKeys.NetworkConfigurationKeys.UploadRefreshKey);
                    }));
                    recoverSuccess = null;
                }
            }
            catch (Exception)
            {
                // On failure the loading indicator is stopped here; the other paths of this method
                // do not stop it.
                recoverSuccess = false;
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the CANopen topology after a CANopen upload for deviceID. It returns false at
        /// once when the view, its view model, a device with this ID or the network is missing.
        /// Each step's result is combined with &amp;=, which still runs every later step after a
        /// failure, so the result is true only if all steps succeeded. Dispatcher.Invoke runs
        /// synchronously, so values that the lambdas assign to nwLineModel are seen by the code
        /// after them.
        /// </summary>
        internal bool RecoverNetworkConfigAfterCANopenUpload(string deviceID, CANopenNetwork network, string errorCode, ResultStatus result)
        {
            bool isSuccessful = true;
            var networkModle = this.NetworkTopologyView;
            if (networkModle != null && networkModle.NetworkTopologyViewModel != null &&
                networkModle.NetworkTopologyViewModel.NetworkDevices.Any(s => s != null && string.Equals(s.DeviceId, deviceID)) &&
                network != null)
            {
                NetworkNodeInfo devNetworkNode = networkModle.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(s => s != null && string.Equals(s.DeviceId, deviceID));
                NetworkLineInfo nwLineModel = null;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Gets or creates the horizontal CANopen line on the DB9 interface for this
                    // device. The branches below fetch it again after deleting connectors.
                    nwLineModel = networkModle.NetworkTopologyViewModel.GetOrSetHorizontalLineForNetworkNodeInfo(deviceID, FieldbusType.CANopen, InterfaceType.DB9);
                });

                // The CANopen master gets the prompt and its own handling of error code 0200.0017;
                // any other device is refreshed without a prompt.
                if (string.Equals(networkModle.NetworkTopologyViewModel.CANopenMasterNodeId, deviceID))
                {
                    // With this error code the master's CANopen info is recovered with the second
                    // flag false, and InitialCANopenConfigInfoAfterDataExchangeTableDeleted is
                    // called. The CANopen vertical connector is removed and the RTU deletion is
                    // synchronised. The method then returns without recovering any slaves.
                    if (errorCode == "0200.0017")
                    {
                        // Find returns null when the node has no CANopen connection, and that null
                        // is passed on to the connector deletion.
                        var targetConnectionInfo = devNetworkNode.ConnectionStatus.Connections.Find(s => s?.FieldbusType == FieldbusType.CANopen);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverCANopenInfoAfterCANopenUpload(true, false, network, devNetworkNode, nwLineModel);
                            isSuccessful &= networkModle.NetworkTopologyViewModel.InitialCANopenConfigInfoAfterDataExchangeTableDeleted();
                            networkModle.NetworkTopologyViewModel.DeleteSingleVerticalConnectorAndUpdateModel(devNetworkNode, targetConnectionInfo);
                            //作為Slave的RTU情境
                            isSuccessful &= networkModle.NetworkTopologyViewModel.SyncDeleteRTUToHw(devNetworkNode);
                        });
                        return isSuccessful;
                    }

                    #region Prompt message box and update information
                    string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                    // Yes deletes the node's existing CANopen configuration before recovering. No
                    // does not delete it; it rebuilds the connector and line and applies the RTU
                    // line change instead.
                    if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_UPLOADREPLACE_MSG"),
                        caption, "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.OK)
                        == MessageBoxResult.Yes)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            isSuccessful &= networkModle.NetworkTopologyViewModel.DeleteCANopenConfigOfNetworkNodeInfo(devNetworkNode, nwLineModel);
                            if (network.Slaves != null && network.Slaves.Count > 0)
                            {
                                // After the configuration is deleted the line may be missing or
                                // empty. When there are slaves to add, it is fetched or created
                                // again; without slaves the current line is kept.
                                if (nwLineModel == null || nwLineModel.DeviceIndexDictionary.Count == 0)
                                {
                                    nwLineModel = networkModle.NetworkTopologyViewModel.GetOrSetHorizontalLineForNetworkNodeInfo(deviceID, FieldbusType.CANopen, InterfaceType.DB9);
                                }
                            }
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverCANopenInfoAfterCANopenUpload(true, true, network, devNetworkNode, nwLineModel);
                        });
                    }
                    else
                    {
                        var targetConnectionInfo = devNetworkNode.ConnectionStatus.Connections.Find(s => s?.FieldbusType == FieldbusType.CANopen);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            networkModle.NetworkTopologyViewModel.DeleteSingleVerticalConnectorAndUpdateModel(devNetworkNode, targetConnectionInfo);
                            nwLineModel = networkModle.NetworkTopologyViewModel.GetOrSetHorizontalLineForNetworkNodeInfo(deviceID, FieldbusType.CANopen, InterfaceType.DB9);
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverCANopenInfoAfterCANopenUpload(true, true, network, devNetworkNode, nwLineModel);
                            // overriding for RTU situation.
                            isSuccessful &= networkModle.NetworkTopologyViewModel.ChangeConnectedLineForRTU(devNetworkNode, nwLineModel, FieldbusType.CANopen);
                        });
                    }

                    #endregion
                }
                else
                {
                    // For a non-master device this error code ends the method with true and leaves
                    // the topology unchanged.
                    if (errorCode == "0200.0017")
                    {
                        return isSuccessful;
                    }

                    #region Refresh connections and search DataExchange, do not prompt the message box
                    var targetConnectionInfo = devNetworkNode.ConnectionStatus.Connections.Find(s => s?.FieldbusType == FieldbusType.CANopen);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        networkModle.NetworkTopologyViewModel.DeleteSingleVerticalConnectorAndUpdateModel(devNetworkNode, targetConnectionInfo);
                        nwLineModel = networkModle.NetworkTopologyViewModel.GetOrSetHorizontalLineForNetworkNodeInfo(deviceID, FieldbusType.CANopen, InterfaceType.DB9);
                        // The first argument is false here, whereas both master paths pass true.
                        isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverCANopenInfoAfterCANopenUpload(false, true, network, devNetworkNode, nwLineModel);
                        // overriding for RTU situation.
                        isSuccessful &= networkModle.NetworkTopologyViewModel.ChangeConnectedLineForRTU(devNetworkNode, nwLineModel, FieldbusType.CANopen);
                    });
                    #endregion
                }



                // Slaves are recovered only when the uploaded network has any; otherwise the
                // result of the steps above is returned.
                if (network.Slaves != null && network.Slaves.Count > 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        devNetworkNode.IsMaster = true;
                        // The port is the first key whose collection holds a CANopen entry. If
                        // none does, FirstOrDefault yields a default pair and port becomes 0.
                        int port = devNetworkNode.NetworkInfoCollectionDict.FirstOrDefault(
                            s => s.Value.Any(a => a.FieldbusType == FieldbusType.CANopen)).Key;
                        NetworkDataAPI.SetConnectionStatus(port, nwLineModel, devNetworkNode);
                        if (nwLineModel != null)
                        {
                            nwLineModel.MasterDevicePort = new KeyValuePair<string, int>(deviceID, port);
                        }

                        // Each slave is restored as a node, connected to the line and given its
                        // data-exchange tag names, and then its entry in CANopenNetworkInfos is
                        // replaced.
                        foreach (var slave in network.Slaves)
                        {
                            #region CANopen Network Node Info
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverNetworkNodeInfoAfterCANopenUpload(slave);
                            #endregion Network Node Info End
                            #region Network Connection
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverNetworkConnectionAfterCANopenUpload(slave, nwLineModel);
                            #endregion Network Connection End
                            isSuccessful &= networkModle.NetworkTopologyViewModel.RecoverCANopenDataExchangTagName(slave, devNetworkNode);

                            #region replace original dictionary vslaves
                            // A stored slave matching both DeviceId and NodeId is swapped for the
                            // uploaded one. If none matches, Remove gets null, no stored slave is
                            // removed and the uploaded slave is appended.
                            var replacedSlave = networkModle.NetworkTopologyViewModel.CANopenNetworkInfos.Slaves
                                .Find(s => object.Equals(s.DeviceId, slave.DeviceId) && s.NodeId == slave.NodeId);
                            networkModle.NetworkTopologyViewModel.CANopenNetworkInfos.Slaves.Remove(replacedSlave);
                            networkModle.NetworkTopologyViewModel.CANopenNetworkInfos.Slaves.Add(slave);
                            #endregion
                        }

                        // Tree nodes are created and lines auto-connected after every slave is in
                        // place and before the table check.
                        NetworkTopologyViewModel_CreateTreeNodeEvent(nwLineModel);
                        networkModle.NetworkTopologyViewModel.AutoConnectNetworkLines();

                        //ここに来る場合は　CANOpen MasterのDataEx Tableがなくで、 Slaveが持つDataEx Tableを追加する場合、　即ち、　Plusボタン。
                        var dex = (deviceId: deviceID, portId: port, fdieldbusType: FieldbusType.CANopen);
                        // A CANopen table is restored only when none exists for this device and
                        // port. The uploaded network is passed along here, while the generic
                        // upload path passes null.
                        if (!this.DicDataExchangeInstances.ContainsKey(dex))
                        {
                            var networkModels = networkModle.NetworkTopologyViewModel.GetConnectedDeviceModel(nwLineModel).ToList();
                            RestoreDataExchangeInstance(FieldbusType.CANopen, networkModels, port, nwLineModel, network);
                            NetworkTopologyView.NetworkTopologyViewModel.HighlightCreateDataExchangeTablePort(EnumHelper.GetDescription(FieldbusType.CANopen), port, deviceID);
                        }
                    });
                    // This runs after the dispatcher call returns, so it uses the line last
                    // assigned inside that call.
                    nwLineModel.IsNeedCheckBaudRateSetting = true;
                }
                else
                {
                    return isSuccessful;
                }
            }
            else
            {
                isSuccessful = false;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Applies each non-null upload entry that the upload/download manager holds per device to
        /// the topology view. It then clears that device's list, so a later call does not apply the
        /// same entries again. A null dictionary or a null list is skipped.
        /// </summary>
        public void RecoverTopologyConnectionAfterUpload()
        {
            if (dataExTableUploadDownloadManager.NetworkNodeMappedInfoDict != null)
            {
                foreach (var deviceInfo in dataExTableUploadDownloadManager.NetworkNodeMappedInfoDict)
                {
                    var currrentDataExhcnagelists = deviceInfo.Value.DataExchangeUploadModelData;
                    if (currrentDataExhcnagelists != null)
                    {
                        foreach (var fcInfo in currrentDataExhcnagelists)
                        {
                            if (fcInfo.Value != null)
                            {
                                NetworkTopologyView.NetworkTopologyViewModel.RecoverTopologyConnectionAfterUploadSuccessed(deviceInfo.Key, fcInfo);
                            }
                        }
                        currrentDataExhcnagelists.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Removes all connections from the EtherNetIP tables of devices other than the CPU master;
        /// tables that already have no connections are skipped.
        /// </summary>
        private void ClearAllConnectionsIn_EthernetIP_DataExchangeTable(string cpuMasterDevId)
        {
            //except CPU main
            foreach(var dataExInstance in 
                this.DicDataExchangeInstances.Where(pair=>(pair.Key.deviceId != cpuMasterDevId) && 
                pair.Key.fieldbusType == FieldbusType.EtherNetIP && pair.Value.Connections.Count() > 0))
            {
                dataExInstance.Value.DeleteAllConnectionsInSpecifyDataExchangeTable();
            }
        }
      
        /// <summary>
        /// Forwards to AddScannedDeviceEvent and returns null when no handler is attached.
        /// </summary>
        private string NetworkTopologyViewModel_AddScannedDeviceEvent(AddScannedDevModel addScannedDevModel, string prodCatalog)
        {
            return AddScannedDeviceEvent?.Invoke(addScannedDevModel, prodCatalog);
        }

        /// <summary>
        /// Returns the process manager only when the device's communication implements
        /// IPlcCommunication; any other communication type gives null.
        /// </summary>
        private CommProcessManager NetworkTopologyViewModel_GetCommProcessManagerEvent(PelreLin.DranoVel.Product.Device.IDevice projDev)
        {
            return (projDev.Communication as PelreLin.DranoVel.Plc.Function.Communication.IPlcCommunication)?.ProcessManager;
        }
    }
}
