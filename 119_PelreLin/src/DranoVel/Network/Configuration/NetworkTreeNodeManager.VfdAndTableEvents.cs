/*
 * Glue handlers that connect the network topology view model, each device's hardware-configuration
 * function node and the network tables. Devices are hooked up through their "HWCONFIG" node. The
 * topology model asks about VFD communication cards, and the code reads each card's identity
 * either directly over its IP or through the device's communication manager, then resolves the
 * identity to a description-file device model. The `DicDataExchangeViewCreated` and
 * `DicDataExchangeInstances` dictionaries are keyed by tuples that start with a device id. They
 * decide whether an EtherNet/IP data exchange view already exists, and which tables to drop before
 * a restore. Many other members only forward calls to the view model or to outward events, and
 * return null or zero when nothing is attached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Vfd.Device;
using PelreLin.DranoVel.Vfd.Device.Module;
using PelreLin.DranoVel.Vfd.Function.HWConfig;
using PelreLin.DranoVel.Vfd.Product;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        private void NetworkTopologyViewModel_OpenRTUParameterViewEvent(IDevice iDevice,
            IControllerModuleBase controllerMoudleBase)
        {
            // Looks up the device's "HWCONFIG" function node as a `HardwareConfiguration` and asks
            // it to build the parameter view for the given controller module.
            var _masterHwconfig = iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
            _masterHwconfig.NW_GetParameterView(controllerMoudleBase);
        }

        private void RequestNWEnableRTUAutoAssignNetworkParameter(bool needAutoAssign, FieldbusType fieldbusType)
        {
            // Only the EtherNet/IP adapter fieldbus reaches the view model; requests for any other
            // fieldbus type are ignored.
            if (fieldbusType == FieldbusType.ETHERNETIP_ADAPTER)
            {
                this.NetworkTopologyView.NetworkTopologyViewModel.SetEIPRTUAutoAssignNwinfo(needAutoAssign);
            }
        }

        private void RemoteRackListIndexChange(object deviceId, FieldbusType fieldbusType, IVirtualRack virtualRack,
            IControllerModuleBase controllerMoudleBase)
        {
            // The RTU name is refreshed only when both the virtual rack and the controller module
            // are present; otherwise the call does nothing.
            if (virtualRack != null && controllerMoudleBase != null)
            {
                this.NetworkTopologyView.NetworkTopologyViewModel.UpdateNameOfRTU(
                    deviceId.ToString(), fieldbusType, virtualRack, controllerMoudleBase);
            }
        }

        /// <summary>
        /// Subscribe HardwareConfiguration event in demand.
        /// </summary>
        /// <param name="iDevice"></param>
        public void NetworkTreeNodeManager_SubscribeHwConfigEvent(IDevice iDevice)
        {
            // The `?.` together with `== true` treats a device without a function-node collection
            // the same as one without an "HWCONFIG" entry, so neither is subscribed.
            if (iDevice != null
                && iDevice.FunctionNode?.ContainsKey("HWCONFIG") == true)
            {
                HardwareConfiguration hwConfig = iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                hwConfig.Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull += Is_TopologyView_Or_EtherNetIP_DataEx_Null;
                hwConfig.Event_Open_NW_Topology += SyncNW_MainTogologyAndDataExchangeTable;

                // The NIO-module handler is removed before it is added, so calling this method
                // repeatedly leaves exactly one subscription of that handler.
                hwConfig.Event_SyncNW_MainRack_NIO_Module_Change -= Event_SyncNW_MainRack_NIO_Module_Changed;
                hwConfig.Event_SyncNW_MainRack_NIO_Module_Change += Event_SyncNW_MainRack_NIO_Module_Changed;
            }
        }

        /// <summary>
        /// UnSubscribe HardwareConfiguration event for all DevicesByIn.
        /// </summary>
        /// <param name="iDevice"></param>
        public void NetworkTreeNodeManager_UnSubscribeHwConfigEvent(IDevice iDevice)
        {
            if (iDevice != null
                && iDevice.FunctionNode?.ContainsKey("HWCONFIG") == true)
            {
                HardwareConfiguration hwConfig = iDevice.FunctionNode["HWCONFIG"]
                    as HardwareConfiguration;
                // Unlike subscribing, the `as` cast is checked here, so a node of another type is
                // skipped instead of throwing.
                if (hwConfig != null)
                {
                    hwConfig.Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull -= Is_TopologyView_Or_EtherNetIP_DataEx_Null;
                    hwConfig.Event_Open_NW_Topology -= SyncNW_MainTogologyAndDataExchangeTable;

                    hwConfig.Event_SyncNW_MainRack_NIO_Module_Change -= Event_SyncNW_MainRack_NIO_Module_Changed;
                }
            }
        }

        /// <summary>
        /// Decide open TopologyView or EtherNetIP_DataExchange. | ture. TopologyView  false .EtherNetIP_DataExchange
        /// true時會開啟TopologyView(DataExchangeTable.NetworkTopologyView). false時會開啟EtherNetIP_DataExchange(MainView)
        /// </summary>
        /// <param name="selectedDevice"></param>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        private bool Is_TopologyView_Or_EtherNetIP_DataEx_Null(IDevice selectedDevice,
            FieldbusType fieldbusType)
        {
            // Show TopologyView or EtherNetIP_DataExchange (true時會開啟TopologyView。 false時會開啟EtherNetIP_DataExchange)
            bool show = true;

            try
            {
                // Until the topology view exists and has finished binding, the answer is true,
                // which selects the topology view.
                if (this.NetworkTopologyView == null || !this.NetworkTopologyView.IsNetworkTopologyFinishBound)
                    return show;

                // Network devices are matched by comparing their string id with the selected
                // device's ID converted to text.
                NetworkNodeInfo node = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices
                    .FirstOrDefault(x => string.Equals(x.DeviceId, selectedDevice.ID.ToString()));
                if (node != null)
                {
                    // Picks the first connection that has an EtherNet/IP adapter port and in which
                    // every connected port is a master.
                    var connInfo = node.ConnectionStatus.Connections.Find(
                            conn => conn.ConnectedPortInfoCollection.Any(
                                        nwInfo => nwInfo.FieldbusType == FieldbusType.ETHERNETIP_ADAPTER)
                                    && conn.ConnectedPortInfoCollection.All(nwInfo => nwInfo.IsMaster));
                    if (connInfo != null)
                    {
                        // The key is (device id, port id, EtherNet/IP adapter). If a data exchange
                        // view was already created for that key, the result becomes false, which
                        // selects the data exchange view.
                        var key = (selectedDevice.ID.ToString(), connInfo.PortID, FieldbusType.ETHERNETIP_ADAPTER);
                        if (DicDataExchangeViewCreated.ContainsKey(key))
                        {
                            show = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Swallowing an exception.
            }

            // Any exception leaves `show` at the value reached so far, which is true unless the
            // key lookup had already succeeded.
            return show;
        }

        /// <summary>
        /// When main topology change, update EIP Data Exchange Table respectively
        /// </summary>
        private void SyncNW_MainTogologyAndDataExchangeTable(
            IDevice selectedDevice, FieldbusType fieldbusType)
        {
            try
            {
                // A rebuild happens only for the EtherNet/IP adapter fieldbus, and only when the
                // check above still favours the topology view.
                if (fieldbusType == FieldbusType.ETHERNETIP_ADAPTER
                    && Is_TopologyView_Or_EtherNetIP_DataEx_Null(selectedDevice, fieldbusType) == true)
                {
                    // The rebuild runs on a thread-pool task. The surrounding catch covers only
                    // starting the task, not the work inside it.
                    Task.Factory.StartNew(() =>
                    {
                        // Got target master view, force update data exchange view
                        this.NetworkTopologyView.NetworkTopologyViewModel.CompareMasterInfo_RebuildDataExchangeTable();
                    });
                }
            }
            catch (Exception ex)
            {
                NWMessageLog.WriteToFileLog(ex.Message, ex);
            }
        }

        private Tuple<string, DeviceModel> NetworkTopologyViewModel_GetVfdDevInfoEvent(
            DeviceDescription cardDDF, string ipAddress)
        {
            Tuple<string, DeviceModel> result = null;
            // A card object is built from the card's description file and pointed at the given IP,
            // then asked for its host information.
            VfdCommunicationCard vfdCommCard = new VfdCommunicationCard(cardDDF);

            vfdCommCard.Communication.SetIpAddress(ipAddress);

            if (vfdCommCard.Communication.GetHostInfo(out string proudctCode, out string deviceType, out string fwVersion))
            {
                // The product-code name is the product code followed by the device type minus its
                // first two characters. For example, "P1" and "0x00A5" give "P100A5".
                string productCodeName = proudctCode + deviceType.Remove(0, 2);

                // For a C2000-series drive whose firmware passes the C2000 version check, the
                // device type is replaced by "0x" plus the C2000 product code with its first four
                // characters removed.
                if (VfdDevice.TryGetVfdSeriesIdCode(productCodeName, out VfdSeriesIdCode enummation)
                            && enummation == VfdSeriesIdCode.C2000
                            && VfdDevice.IsC2000FirmwareVersion(fwVersion))
                {
                    string productCode = string.Empty;
                    VfdDevice.GetC2000DDFProductCode(productCodeName, out productCode);

                    deviceType = $"0x{productCode.Remove(0, 4)}";
                }

                // The boolean result of `TryGetDevice` is not checked, so the tuple holds the
                // firmware version and whatever model the lookup outputs.
                DdfManager.TryGetDevice(proudctCode, deviceType, out DeviceModel devModel);
                result = new Tuple<string, DeviceModel>(fwVersion, devModel);
            }

            // Null means the card did not return its host information.
            return result;
        }

        /// <summary>
        /// this function gets the ProductCode and DeviceType
        ///  & with the result from the two commands [CAN, DevType] and
        /// [TxPDO Mode] with the Modbus-485 and Null cable (the communication card will make a proxy with the CAN protocol)
        /// and check the ProductCode and DeviceType with the mapping corresponding table,
        /// format the result and send the device information tuple back
        /// </summary>
        private Tuple<string, DeviceModel> NetworkTopologyViewModel_GetVfdDevInfoByCommgrEvent(IDevice currentDevice, DeviceDescription cardDDF, string ipAddress)
        {
            Tuple<string, DeviceModel> result = null;
            IDeviceCommunication commgr = currentDevice.Communication;
            // The device's communication setup is changed temporarily to reach the card. The
            // original setup is restored near the end of the method.
            commgr.Setup.ConnectorInterface = ConnectorInterfaceType.SERIAL_PORT;

            IModbusCommgrSetupData setupData = commgr.Setup.CommgrSetup.SetupData;

            if (CommgrHelper.SharedInstance.IsEthernetDriver(setupData.DriverName))
            {
                // Ethernet drivers get the IP with Modbus TCP port 502, and a routing path that
                // starts with the driver name and the IP.
                setupData.CompleteIP = ipAddress + ":" + "502";

                setupData.RoutingPath = setupData.DriverName + @"\" + ipAddress
                     + @"\0\CommCard\0\255";
            }
            else
            {
                // Non-Ethernet drivers place the IP after a fixed "\0\3\" segment in the routing
                // path. The tail after the IP is the same in both branches.
                setupData.RoutingPath = setupData.DriverName + @"\0\3\" + ipAddress
                                                                + @"\0\CommCard\0\255";
            }

            setupData.EnableBypass = true;
            // 0xFF is station number 255; bypass is switched on together with it before the setup
            // is applied.
            setupData.StationNumber = 0xFF;
            commgr.Setup.CommgrSetup.SetupData = setupData;
            commgr.Setup.CommgrSetup.Apply();

            // Only the product code and firmware version are used. The product code is split after
            // four characters, so "ABCD12EF" gives "ABCD" for the lookup's first argument and
            // "0x12EF" for its second.
            if (commgr.ReadDeviceId(out string deviceType, out string productCode, out string fwVersion))
            {
                string devType = productCode.Substring(0, 4);
                string proCode = "0x" + productCode.Remove(0, 4);

                // As in the direct-IP path, a C2000 drive with C2000 firmware has the second
                // lookup argument rebuilt from the C2000 product code, minus its first four
                // characters.
                if (VfdDevice.TryGetVfdSeriesIdCode(productCode, out VfdSeriesIdCode seriesIdCode)
                    && seriesIdCode.Equals(VfdSeriesIdCode.C2000)
                    && VfdDevice.IsC2000FirmwareVersion(fwVersion))
                {
                    string productCodeName = string.Empty;
                    VfdDevice.GetC2000DDFProductCode(productCode, out productCodeName);
                    proCode = "0x" + productCodeName.Remove(0, 4);
                }

                DdfManager.TryGetDevice(devType, proCode, out DeviceModel devModel);
                result = new Tuple<string, DeviceModel>(fwVersion, devModel);
            }

            // The previous setup is restored and applied whether or not the read succeeded, so
            // `result` can still be null at this point.
            commgr.Setup.CommgrSetup.Restore();
            commgr.Setup.CommgrSetup.Apply();

            return result;
        }

        private int NetworkTopologyViewModel_GetProjectMaxDeviceCountEvent()
        {
            // Zero is returned when no one handles `GetProjectMaxDeviceCountEvent`.
            int maxDeviceCount = 0;
            if(GetProjectMaxDeviceCountEvent != null)
            {
                maxDeviceCount = GetProjectMaxDeviceCountEvent();
            }

            return maxDeviceCount;
        }

        private string NetworkTopologyViewModel_CheckInvalidDeviceNameInProjectEvent(string deviceName)
        {
            // Null is returned when no handler is attached.
            return CheckInvalidDeviceNameInProjectEvent?.Invoke(deviceName);
        }

        private void NetworkTopologyViewModel_SubscribeVFDCommCardSyncEvent(IDevice iDevice)
        {
            try
            {
                if (iDevice.FunctionNode.ContainsKey("HWCONFIG"))
                {
                    // The "HWCONFIG" node is treated as a VFD hardware config. Its card-change
                    // event is forwarded to the view model, and the matching node is seeded with
                    // the card currently selected in use.
                    var hwConfig = iDevice.FunctionNode["HWCONFIG"] as VfdHardwareConfig;
                    hwConfig.Event_CommunicationCardChange += SyncNW_VfdCommCardChange;
                    var targetNodeModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(
                        dev => string.Equals(dev.DeviceId, iDevice.ID.ToString()));
                    targetNodeModel.VfdCard = hwConfig.CardManager?.CommunicationCard_UserSelectedInUsing;
                }
                else
                {
                    // A device without "HWCONFIG" is only logged; nothing is subscribed and no
                    // card is set.
                    NWMessageLog.WriteToFileLog($"{iDevice.Name} missing HWCONFIG !", null);
                }
            }
            catch (Exception ex)
            {
                // Any failure here, for example no matching node in the view model, is written to
                // the log and not rethrown.
                NWMessageLog.WriteToFileLog(ex.Message, ex);
            }
        }

        private void SyncNW_VfdCommCardChange(object deviceId, IHWModuleBase vfdCard)
        {
            // Forwards the changed card, with the device id as a string, so the view model can
            // compare it and update its node.
            this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateVFDCommCard(
                deviceId.ToString(), vfdCard);
        }

        private void NetworkTopologyViewModel_RecoverVFDCommCardSyncEvent(IDevice iDevice)
        {
            var targetNodeModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(
                dev => string.Equals(dev.DeviceId, iDevice.ID.ToString()));
            // The stored card is pushed back to the view model only when the node exists and its
            // card is set to a module other than "None".
            if (targetNodeModel != null && targetNodeModel.VfdCard != null
                && targetNodeModel.VfdCard.ModuleName != "None")
            {
                this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateVFDCommCard(
                    targetNodeModel.DeviceId, targetNodeModel.VfdCard);
            }
        }

        private void NwTableVM_UpdateNwInfoFromLineTableEvent(DeviceListTableRowModel devRowModel, string errorMsg)
        {
            // The `?.` makes these two table updates do nothing when no topology view exists.
            this.NetworkTopologyView?.NetworkTopologyViewModel.UpdateNwInfoFromLineTable(devRowModel, errorMsg);
        }

        private void NwTableVM_UpdateNwInfoFromDevPortTableEvent(PortListTableRowModel portRowModel, string errorMsg)
        {
            this.NetworkTopologyView?.NetworkTopologyViewModel.UpdateNwInfoFromDevPortTable(portRowModel, errorMsg);
        }

        private IDevice NwTableVM_GetDeviceByIdEvent(string deviceId)
        {
            return GetDeviceByIdEvent?.Invoke(deviceId);
        }

        private IParametersUnit NwTableVM_GetRTUParameterUnitEvent(NetworkNodeInfo devModel)
        {
            // Unlike the two handlers above, this one and the next use the topology view without a
            // null check.
            return this.NetworkTopologyView.NetworkTopologyViewModel.GetRTUParameterUnitByModel(devModel);
        }

        private string NwTableVM_GetCANopenWorkingModeEvent(List<NetworkNodeInfo> connectedDevs)
        {
            return this.NetworkTopologyView.NetworkTopologyViewModel.GetCANopenWorkingModeFromConnectedDevs(connectedDevs);
        }

        private void AddDeviceFromProductList(object sender, ProductListEventArgs e)
        {
            // The handlers from here on raise the matching outward event with the same arguments,
            // and do nothing when no handler is attached.
            AddDeviceTriggerEvent?.Invoke(sender, e);
        }

        private void CreateAddDeviceView()
        {
            CreateAddDeviceViewEvent?.Invoke();
        }

        private void ChangeSelectedDevice(string deviceId)
        {
            ChangeSelectedDeviceEvent?.Invoke( deviceId );
        }

        private void DeleteDeviceNotifyEvent(List<string> deviceIdList)
        {
            DeleteDeviceEvent?.Invoke( deviceIdList );
        }

        /// <summary>
        /// 執行還原中途，刪除所有與該Master相關的DataExchangeTable
        /// </summary>
        /// <param name="masterDevId"></param>
        /// <param name="masterModel"></param>
        private void DeleteOldDataExchangeTablesOfCurrentMasterBeforeRestore(string masterDevId, NetworkNodeInfo masterModel)
        {
            // Collects every data exchange key whose first item is the master's id. `ToList` fixes
            // the set before any entries are deleted.
            var masterDataExKeys = this.DicDataExchangeInstances.Keys.Where(pair => string.Equals(pair.Item1, masterDevId)).ToList();
            if (masterDataExKeys.Count > 0)
            {
                // The loop works on a copy of the master's connection list, taken as the list was
                // on entry.
                List<IConnectionInfo> connInfos = new List<IConnectionInfo>(masterModel.ConnectionStatus.Connections);

                foreach (var connInfo in connInfos)
                {
                    // `lineInfo` is null when no network line has the connection's id; it is
                    // passed on as it is.
                    var lineInfo = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == connInfo.ID);
                    SyncDeletingDataExchange(connInfo, masterModel, lineInfo, masterDataExKeys);
                }

                //刪除所有剩餘的DataExchange
                foreach (var deleteKey in masterDataExKeys)
                {
                    // Each key is checked again because the per-connection deletion above may
                    // already have removed it.
                    if (this.DicDataExchangeInstances.ContainsKey(deleteKey))
                    {
                        DeleteDicDataExchangeInstances(deleteKey);
                    }
                }
            }
        }
    }
}
