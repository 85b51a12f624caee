/*
 * Handles the device commands and user renames in the network topology designer.
 * SetMappedMasterExecute swaps the device mapped to a master for one described by a scanned or
 * selected node, and it does so in a fixed order: check fieldbus support, remove the old devices
 * through events, add the new one, copy the scanned data onto the new node, then optionally create
 * an EtherNet/IP data exchange table. The Can* predicates gate commands on data-exchange use,
 * online state, ASDASoft state and selection. The rename methods push a new line or device name
 * through NetworkLines, NetworkDevices, NetworkModelMappedIDeviceDic, project devices, CANopen
 * infos, table view models, tree nodes and data exchange tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Solradex.Device;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// <see cref="NetworkTopologyView"/> middleware, provide access to device
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        #region Method

        /// <summary>
        /// Remaps masterModel to the device described by networkNodeInfo on fieldbusType. Both
        /// guards below return before anything changes. Later steps index
        /// NetworkModelMappedIDeviceDic[masterModel] directly, so the first guard is what keeps
        /// those lookups from throwing KeyNotFoundException.
        /// </summary>
        private void SetMappedMasterExecute(FieldbusType fieldbusType, NetworkNodeInfo masterModel, NetworkNodeInfo networkNodeInfo)
        {
            if (!NetworkModelMappedIDeviceDic.ContainsKey(masterModel))
            {
                return;
            }

            if (networkNodeInfo == null)
            {
                return;
            }

            #region Check supported fieldbus type
            // RTUMasterRelationDict maps an RTU device id to its master's device id. Every RTU
            // already related to this master must support the new fieldbus. The first one that
            // does not shows a warning and aborts the whole remap.
            foreach (var currentRTUKeyPair in RTUMasterRelationDict.Where(item => item.Value == masterModel.DeviceId))
            {
                NetworkNodeInfo specificNetworkNode =
                    NetworkDevices.FirstOrDefault(i => i.DeviceId == currentRTUKeyPair.Key);
                if (specificNetworkNode != null && !NetworkDataAPI.GetSupportedFieldbus(specificNetworkNode).Contains(fieldbusType))
                {
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_RTU_DIFF_WARN"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    return;
                }
            }
            #endregion

            string ipAddress = null;
            List<DeviceModel> deviceProdNames = null;
            // The conversion is by enum member name, so ExtFileProtocolType needs a member named
            // like fieldbusType; if it has none, Enum.Parse throws ArgumentException.
            var extFileProtocolType = (ExtFileProtocolType)Enum.Parse(typeof(ExtFileProtocolType), fieldbusType.ToString());

            // Only the EDS branch and the CANopen EDS branch fill deviceProdNames and ipAddress.
            // The address is the IP address for EDS and the station info for CANopen, taken from
            // the node's first network info. With neither info present, deviceProdNames stays
            // null.
            if (networkNodeInfo.EDSNetworkNodeInfo != null)
            {
                deviceProdNames = DdfManager.GetDevices(extFileProtocolType, networkNodeInfo.EDSNetworkNodeInfo.EdsName, out var _, out var _).ToList();
                ipAddress = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo).FirstOrDefault().Item2?.IPAddress;
            }
            else if (networkNodeInfo.EDSNetworkNodeCANopenInfo != null)
            {
                deviceProdNames = DdfManager.GetDevices(extFileProtocolType, networkNodeInfo.EDSNetworkNodeCANopenInfo.EdsName, out _, out _).ToList();
                ipAddress = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo).FirstOrDefault().Item2?.StationInfo;
            }

            // When no description device was found, the diagram is only re-laid out and no devices
            // are removed or added.
            if (deviceProdNames.IsAny() == false)
            {
                ArrangeNetworkDevicesUI();

                return;
            }

            // Marks the remove-and-add phase for other handlers; it is cleared only at the end of
            // the method.
            isSetMappedMasterExecute_RTURemoveAndAddCase = true;

            #region Delete old and old RTU corresponding devices
            var deviceInfo = deviceProdNames.FirstOrDefault();
            // Each existing RTU of the master has its mapped IDevice passed to
            // SyncDeleteRTUToHWEvent. A missing node, a missing mapping or a null mapping is
            // logged and skipped, not treated as fatal.
            var targetRTUDict = RTUMasterRelationDict.Where(item => item.Value == masterModel.DeviceId)?.ToList();
            if (targetRTUDict.Count > 0)
            {
                foreach (var item in targetRTUDict)
                {
                    var rtuNodeInfo = NetworkDevices.FirstOrDefault(i => i.DeviceId == item.Key);
                    if (rtuNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, $"RTU master is null");

                        continue;
                    }

                    if (!NetworkModelMappedIDeviceDic.TryGetValue(rtuNodeInfo, out var oldMaster))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, $"!NetworkModelMappedIDeviceDic.ContainsKey(networkNodeInfo)");

                        continue;
                    }

                    if (oldMaster == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, $"oldMaster is null");

                        continue;
                    }

                    SyncDeleteRTUToHWEvent?.Invoke(oldMaster, fieldbusType, networkNodeInfo.ControllerModule);
                }
            }
            else
            {
                // With no related RTUs, the diagram containers whose Uid equals the master's
                // DeviceId are removed instead.
                var items = Items.OfType<DiagramContainer>().Where(item => item.Uid == masterModel.DeviceId);
                DeleteCaseOfDevicesOnly(items);
            }

            #endregion

            #region Add new master in iDevices
            /// Add new master in iDevices
            SyncAddRTUToHWEvent?.Invoke(NetworkModelMappedIDeviceDic[masterModel], fieldbusType, deviceInfo.ProdType);

            // The add event (just above) is expected to append the new node to NetworkDevices.
            // LastOrDefault picks the most recently appended node whose EDS name matches in either
            // the EDS or the CANopen variant.
            var newRTU = NetworkDevices.LastOrDefault(i =>
                i.EDSNetworkNodeInfo?.EdsName == networkNodeInfo.EDSNetworkNodeInfo?.EdsName ||
                i.EDSNetworkNodeCANopenInfo?.EdsName == networkNodeInfo.EDSNetworkNodeCANopenInfo?.EdsName);

            if (newRTU != null)
            {
                // Copies the scan flag. For EtherNet/IP it also reloads the EDS info by name and
                // refreshes the EIP table rows before the scanned info is applied.
                newRTU.IsAddByScan = networkNodeInfo.IsAddByScan;
                if (fieldbusType == FieldbusType.EtherNetIP)
                {
                    newRTU.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(networkNodeInfo.EDSNetworkNodeInfo?.EdsName);
                    UpdateNetworkDeviceEIPTableRowDatas(newRTU);
                }

                var addScannedDevInfo = new AddScannedDevModel()
                {
                    ScannedSerialNum = networkNodeInfo.SerialNumber,
                    ScannedAddress = ipAddress,
                    FieldbusType = fieldbusType
                };

                // Writes the scanned serial number, address and fieldbus into newRTU, passing -1
                // as the third argument.
                SetScannedInfoToNewDevModel(addScannedDevInfo, ref newRTU, -1);

                #region Update master node's port info
                // Port key is DeviceId, then SLASH, then the first key of the scanned node's
                // NetworkInfoCollectionDict. For example, DeviceId "12" and key "P0" give "12" +
                // SLASH + "P0".
                UpdatePortUIInNetworkTopology(
                    $"{newRTU.DeviceId}{SLASH}" 
                    +$"{networkNodeInfo.NetworkInfoCollectionDict.FirstOrDefault().Key}", 
                    addScannedDevInfo.ScannedAddress
                    );

                UpdateNetworkDeviceTableRowDatas(newRTU, null);
                #endregion

                #region Add Line for RTU and master, if the station list is empty
                // The data exchange event fires only when newRTU has a port-0 connection and that
                // connection's ID matches a known network line.
                var connectionInfo = newRTU.ConnectionStatus.Connections.Find(conn => conn.PortID == 0);
                var nwLineModel = connectionInfo == null ? null : NetworkLines.FirstOrDefault(nwLine => nwLine.NetworkLineID == connectionInfo.ID);
                if (connectionInfo != null && nwLineModel != null)
                {
                    SyncAddDataExchangeEvent?.Invoke(connectionInfo, newRTU, nwLineModel, CANopenNetworkInfos);
                } 
                #endregion

                // The scanned node is disposed only after its data has been copied into newRTU.
                networkNodeInfo.Dispose();
            }
            #endregion

            #region Create DEX with RTU
            // For EtherNet/IP the user is told about the data exchange table only when none exists
            // yet for the master. CreateSpecifiedDataExchangeTable runs in both cases.
            if (fieldbusType == FieldbusType.EtherNetIP)
            {
                var dataExchangeExisted = IsCurrentDataExchangeExist(NetworkModelMappedIDeviceDic[masterModel], FieldbusType.EtherNetIP);
                if (!dataExchangeExisted)
                {
                    var message = UIFrameworkManager.LanguageManager.GetString("NWC_MSG_Open_DataExchangeTable");
                    var additionMessage = UIFrameworkManager.LanguageManager.GetString("NWC_MSG_Already_Open_DataExchangeTable");
                    message = $"{message}\r\n" + $"{additionMessage}";
                    var dialogTitle = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxInformation");

                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, dialogTitle, MessageBoxImage.Information);
                }

                CreateSpecifiedDataExchangeTable(NetworkModelMappedIDeviceDic[masterModel], FieldbusType.EtherNetIP);
            }
            #endregion

            ArrangeNetworkDevicesUI();

            isSetMappedMasterExecute_RTURemoveAndAddCase = false;
        }

        /// <summary>
        /// The tuple argument is not used: the command is disabled while the view serves data
        /// exchange or the topology is online.
        /// </summary>
        private bool CanSetMappedMasterExecute(
            (FieldbusType fieldbusType, NetworkNodeInfo masterModel, NetworkNodeInfo networkNodeInfo) paraArray)
        {
            if (IsUsedForDataExchange)
            {
                return false;
            }

            if (IsTopologyOnline)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each hotkey press changes ZoomValue by one step; without a toolbar view model it does
        /// nothing.
        /// </summary>
        private void OnZoomInHotKey()
        {
            if (NetworkTopologyDesignerToolBarVM == null)
            {
                return;
            }
            NetworkTopologyDesignerToolBarVM.ZoomValue += 1;
        }

        private void OnZoomOutHotKey()
        {
            if (NetworkTopologyDesignerToolBarVM == null)
            {
                return;
            }
            NetworkTopologyDesignerToolBarVM.ZoomValue -= 1;
        }

        /// <summary>
        /// changeDeviceModelProcess is true only while the OpenUpdateDeviceViewEvent handlers run
        /// synchronously inside Invoke.
        /// </summary>
        private void UpdateDeviceExecute(IDevice selectedDev)
        {
            changeDeviceModelProcess = true;
            OpenUpdateDeviceViewEvent?.Invoke(selectedDev);

            changeDeviceModelProcess = false;
        }

        /// <summary>
        /// Besides the data-exchange and online checks, the command is disabled while ASDASoft is
        /// alive for the device, and it needs at least one selected item.
        /// </summary>
        private bool CanUpdateDeviceExecute(IDevice selectedDev)
        {
            if (IsUsedForDataExchange)
            {
                return false;
            }

            if (this.IsTopologyOnline)
            {
                return false;
            }

            if (IsASDASoftAliveForDevice(selectedDev))
            {
                return false;
            }

            return SelectedItems.Count > 0;
        }

        private void OpenHwConfigExecute(IDevice selectedDev)
        {
            // The cast throws InvalidCastException if DeviceTreeNode is not a TreeNodeItem. The
            // walk goes from the HWC_HardwareConfiguration child to its HWC_ARRANGEMENT child and
            // then invokes that node's DoubleClick action. A missing node or action just does
            // nothing.
            ITreeNodeItem hardwareConfigNode = ((TreeNodeItem)selectedDev.DeviceTreeNode)
                .Nodes.FirstOrDefault(x => x.Key == "HWC_HardwareConfiguration");

            if (hardwareConfigNode != null)
            {
                var hwConfigCateNode = hardwareConfigNode.Nodes.FirstOrDefault(x => x.Key == "HWC_ARRANGEMENT");
                hwConfigCateNode?.DoubleClick?.Invoke();
            }
        }

        private bool CanOpenHwConfigExecute(IDevice selectedDev)
        {
            if (selectedDev == null)
            {
                return false;
            }

            // Null selection is rejected first, so the capability check never sees null.
            return IsProjectDeviceHasHwConfigCapability(selectedDev);
        }

        private void OpenServoSettingExecute(IDevice selectedDev)
        {
            // The servo setting node is a direct child keyed MOT_SERVO_SETTING, and opening it
            // means invoking its DoubleClick action.
            ITreeNodeItem servoSettingNode = ((TreeNodeItem)selectedDev.DeviceTreeNode).Nodes
                .FirstOrDefault(x => x.Key == "MOT_SERVO_SETTING");

            if (servoSettingNode != null)
            {
                servoSettingNode.DoubleClick?.Invoke();
            }
        }

        private bool CanOpenServoSettingExecute(IDevice selectedDev)
        {
            if (selectedDev == null)
            {
                return false;
            }

            return IsASDASoftAvailableForDevice(selectedDev);
        }

        /// <summary>
        /// True only for a SolradexDevice whose ASDASoft exists and reports alive; a null ASDASoft
        /// counts as not alive.
        /// </summary>
        public bool IsASDASoftAliveForDevice(IDevice selectedDev)
        {
            return selectedDev is SolradexDevice solradexDevice && (solradexDevice.ASDASoft?.IsASDASoftAlive ?? false);
        }

        /// <summary>
        /// Unlike the alive check, availability only needs ASDASoft to be non-null.
        /// </summary>
        private bool IsASDASoftAvailableForDevice(IDevice selectedDev)
        {
            return selectedDev is SolradexDevice solradexDevice && solradexDevice.ASDASoft != null;
        }
        #endregion

        #region INotifyPropertyChanged member
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// It is used for updating horizontal network line name by user's manual editing.
        /// </summary>
        /// <param name="diagramConnector"></param>
        /// <param name="newValue"></param>
        internal void UpdateConnectedHorNwLineName(DiagramConnector diagramConnector, string newValue)
        {
            // An empty or whitespace name is rejected: the warning is queued on the UI dispatcher
            // and the connector, line and devices keep their old names.
            if (string.IsNullOrWhiteSpace(newValue))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY"), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                }));

                return;
            }

            diagramConnector.Content = newValue;

            // The line is found by matching its NetworkLineID to the connector's Uid. The new name
            // then goes to the line model, to each device's connection on that line as
            // NetworkNumber, and to the matching port row's NetworkName. Device ids on the line
            // that are not in NetworkDevices are skipped.
            var nwLineModel = NetworkLines.FirstOrDefault(lineModel => lineModel.NetworkLineID == diagramConnector.Uid);
            nwLineModel.NetworkLineName = newValue;

            foreach (var pair in nwLineModel.DeviceIndexDictionary)
            {
                var targetNwDevModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key);
                if (targetNwDevModel != null)
                {
                    var connectInfo = targetNwDevModel.ConnectionStatus.Connections.FirstOrDefault(conn => conn.ID == nwLineModel.NetworkLineID);
                    connectInfo.NetworkNumber = newValue;

                    var deviceRowModelData = GetPortRowModel(targetNwDevModel.DeviceId, connectInfo.PortID.ToString(), nwLineModel.FieldbusType);
                    if (deviceRowModelData != null)
                    {
                        deviceRowModelData.NetworkName = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Check and update device name typed by user manually.
        /// </summary>
        /// <param name="devNameShape"></param>
        internal void CheckAndUpdateDeviceNameByUsers(DiagramShape devNameShape, string newName, string oldName)
        {
            // Check validity for device's new name 
            string checkResultStr = IsInvalidDeviceName(newName);
            // IsInvalidDeviceName returns string.Empty for a valid name. A null result, which
            // happens when no handler is subscribed, is not string.Empty and so takes the else
            // branch.
            if (checkResultStr == string.Empty)
            {
                // If valid, end renaming editor
                devNameShape.Content = newName;
                // The name shape's parent diagram item carries the device id as its Uid.
                UpdateDeviceNameByUsers(newName, ((DiagramItem)devNameShape.ParentItem).Uid);
            }
            else
            {
                // Keep oldName if it is still being edited
                devNameShape.Content = oldName;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(checkResultStr, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                }));
            }
        }
        #endregion

        /// <summary>
        /// Returns a message text rather than a bool. A 17-character name gets the length-limit
        /// message without consulting the project. A name of 16 characters or fewer is judged by
        /// the CheckInvalidDeviceNameInProjectEvent handler.
        /// </summary>
        private string IsInvalidDeviceName(string deviceName)
        {
            if (deviceName.Length > 16)
            {
                return UIFrameworkManager.LanguageManager.GetString("BOP_DEV_RENAME_LIMIT");
            }

            return CheckInvalidDeviceNameInProjectEvent?.Invoke(deviceName);
        }

        /// <summary>
        /// Update model and tree view of network diagarm by deviceID
        /// </summary>
        /// <param name="newName"></param>
        /// <param name="deviceId"></param>
        public void UpdateDeviceNameByUsers(string newName, string deviceId)
        {
            #region Modify Property value
            #region Update values of network device model and device iDevice of project device

            // An unknown deviceId leaves everything unchanged.
            var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceId);
            if (devModel == null)
            {
                return;
            }

            devModel.DeviceName = newName;

            // In data-exchange mode only the network model's name changes. The mapped IDevice,
            // project device, tables, tree and data exchange tables are left as they are.
            if (IsUsedForDataExchange)
            {
                return;
            }

            if (NetworkModelMappedIDeviceDic.ContainsKey(devModel))
            {
                IDevice iDevice = NetworkModelMappedIDeviceDic[devModel];
                // IsDeviceNameBeenChecked is set only around the Name assignment and is reset
                // right after it.
                iDevice.IsDeviceNameBeenChecked = true;
                iDevice.Name = newName;
                iDevice.IsDeviceNameBeenChecked = false;
            }

            var pDevices = ProjectDevices?.FirstOrDefault(dev => dev.ID.ToString() == deviceId);
            if (pDevices != null)
            {
                pDevices.Name = newName;
            }
            #endregion

            #region Update table row data
            // CANopen names are updated only when the device has CANopen network info. The master
            // entry is chosen when the id equals CANopenMasterNodeId; otherwise the slave with
            // that DeviceId is used, if any.
            var masterNodeInfo = NetworkDataAPI.GetNetworkInfoList(devModel, FieldbusType.CANopen).FirstOrDefault();
            if (masterNodeInfo.Item2 != null)
            {
                if (CANopenMasterNodeId == deviceId)
                {
                    CANopenNetworkInfos.Master.Name = newName;
                }
                else
                {
                    CANopenSlave slaveInfo = CANopenNetworkInfos.Slaves.FirstOrDefault(slave => slave.DeviceId.ToString() == deviceId);
                    if (slaveInfo != null)
                    {
                        slaveInfo.Name = newName;
                    }
                }
            }

            // In a device's table view, the master property view model takes precedence; the slave
            // one is renamed only when no master view model exists.
            if (this.NetworkTableViewModel.DeviceMultiTableViewDict.TryGetValue(deviceId, out var tableViewObj))
            {
                DeviceMultiTableViewModel dataContext = (tableViewObj.DataContext as DeviceMultiTableViewModel);
                if (dataContext.CANMultiTableVM?.MasterPropertyVM != null)
                {
                    dataContext.CANMultiTableVM.MasterPropertyVM.Name = newName;
                }
                else if (dataContext.CANMultiTableVM?.SlavePropertyVM != null)
                {
                    dataContext.CANMultiTableVM.SlavePropertyVM.Name = newName;
                }
            }
            #endregion

            #region Update tree view nodes and tab header name
            // The tree event is raised once for each line that contains the device, or once with a
            // null line when the device is on no line.
            var nwLines = NetworkLines.Where(line => line.DeviceIndexDictionary.ContainsKey(deviceId)).ToList();
            if (nwLines.Count > 0)
            {
                nwLines.ForEach(lineModel =>
                {
                    ModifyTreeNodeEvent?.Invoke(lineModel, devModel);
                });
            }
            else
            {
                ModifyTreeNodeEvent?.Invoke(null, devModel);
            }
            #endregion
            #endregion

            #region Update name of data exchange table for the device in its device view.
            // The device's data exchange tables get the new value under the "DeviceName" key.
            SyncDeviceInfoToDataExchangeTableEvent?.Invoke(deviceId, "DeviceName", newName);
            #endregion
        }

    }

}
