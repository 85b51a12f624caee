/*
 * Adds scanned devices to the network topology diagram, either as new nodes or by merging them
 * into an existing node with the same product type and serial number. It also refreshes port
 * labels in the diagram and keeps Modbus (ASCII) and CANopen settings in step. For a merge,
 * ExeDeviceMergeProgress narrows the candidates by port and IP address. It then merges directly,
 * asks the user, or falls back to AddScanEdsDeviceProgress. The merge paths may call
 * ExeLineConnectProgressAfterPLCScan to redraw the network line to the scanning master. Work is
 * shared through NetworkModelMappedIDeviceDic, the diagram Items collection and the messages
 * written to the error list through fileFormatRepositoy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device.Ethernet;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.Product.Function.Parameter;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Communication.Eip;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.IO;
using PelreLin.DranoVel.Product.DDF.Parser;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        #region ScanAddProgress
        /// <summary>
        /// Chooses how to add the scanned device by fieldbus type. An ASCII device that is not a
        /// field device goes through the SCM EDS naming path, and TCPIP adds a single SCM device.
        /// Every other case, including ASCII field devices, is added by its EDS name.
        /// </summary>
        private void AddScanSCMProgress(AddScannedDevModel addScannedDevModel, DeviceModel addDevInfo)
        {
            if (addScannedDevModel.FieldbusType == FieldbusType.ASCII && !addScannedDevModel.IsFieldDevice)
            {
                SetSCMEDSDeviceNameAndAddIntoTopology(addScannedDevModel, false);
                return;
            }
            else if (addScannedDevModel.FieldbusType == FieldbusType.TCPIP)
            {
                AddSingleSCMDevice(addScannedDevModel);
                return;
            }
            else
            {
                SetEDSDeviceNameAndAddIntoTopology(addScannedDevModel.EdsName, addScannedDevModel, false);
                return;
            }
        }
        /// <summary>
        /// Builds a device description from the three-part product code and reads the serial number
        /// over Ethernet at the given IP. Before any read, it returns false with an empty serial
        /// number when the product series is not a PLC controller.
        /// </summary>
        private bool GetProductSerialNumber(string ddfProdClassCode, string ddfProdCode, string ddfContentVer, string iPAddress, out string productSerialNumber)
        {
            productSerialNumber = string.Empty;
            DeviceDescription tempDDF = DeviceDescription.CreateDDFByFullProductCode(ddfProdClassCode, ddfProdCode, ddfContentVer) as DeviceDescription;
            if (!DeviceOption.IsPlcController(tempDDF?.Product?.ProdSeries)) return false;
            EthernetDeviceBase ethernetDev = new EthernetDeviceBase(tempDDF, iPAddress);
            if (ethernetDev.Communication.ReadSerialNumber(out productSerialNumber))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same flow as GetProductSerialNumber, but it reads the port information instead. portId
        /// stays -1 whenever false is returned: missing description, non-PLC product or failed
        /// read.
        /// </summary>
        private bool GetPortId(string ddfProdClassCode, string ddfProdCode, string ddfContentVer, string iPAddress, out int portId)
        {
            portId = -1;
            DeviceDescription tempDDF = DeviceDescription.CreateDDFByFullProductCode(ddfProdClassCode, ddfProdCode, ddfContentVer) as DeviceDescription;
            if (tempDDF == null) return false;
            if (!DeviceOption.IsPlcController(tempDDF.Product.ProdSeries)) return false;
            EthernetDeviceBase ethernetDev = new EthernetDeviceBase(tempDDF, iPAddress);
            if (!ethernetDev.Communication.ReadPortID(out PorInformation porInformation)) return false;
            // The port id from the device is cast to int, so callers can compare it with the int
            // port keys of NetworkInfoCollectionDict.
            portId = (int)porInformation.PortId;
            return true;
        }
        /// <summary>
        /// Returns a new dictionary holding only the mapped nodes whose product type and serial
        /// number both match exactly. It is empty when nothing matches, and
        /// NetworkModelMappedIDeviceDic itself is left unchanged.
        /// </summary>
        private IReadOnlyDictionary<NetworkNodeInfo, IDevice> GetDevices(string productType, string productSerialNumber)
        {
            Dictionary<NetworkNodeInfo, IDevice> tempNetworkModelMappedIDeviceDic = new Dictionary<NetworkNodeInfo, IDevice>();
            foreach (var kv in NetworkModelMappedIDeviceDic)
            {
                if ((kv.Key.ProductType == productType) && ((kv.Value.ProductSerialNumber) == productSerialNumber))
                {
                    tempNetworkModelMappedIDeviceDic.Add(kv.Key, kv.Value);
                }
            }
            return tempNetworkModelMappedIDeviceDic;
        }

        /// <summary>
        /// Returns false when the node has no mapped device or the device is not a PLC. Any PLC
        /// returns true, but parameters change only for port 6.
        /// </summary>
        private bool UpdateDVPEX3Port(int portId, NetworkNodeInfo slaveDevice, string ipAddress)
        {
            if (NetworkModelMappedIDeviceDic.TryGetValue(slaveDevice, out IDevice tempDev))
            {
                if (tempDev is PLCDeviceBase plc)
                {
                    if (portId == 6)
                    {
                        // On port 6 the scanned address belongs to the second Ethernet interface.
                        // Ethernet 2 is switched to Adapt mode, Ethernet 1 is reset to its default
                        // IP, and the scanned IP is written to Ethernet 2.
                        plc.ParameterSetting?.SetEIPOperatingMode(Ethernet2_OperatingMode.Adapt);
                        IParameterItem tempEthernet1IPParameter = plc.ParameterSetting?.GetEthernet1IPAddressParameter();
                        tempEthernet1IPParameter.BufferValueText = tempEthernet1IPParameter.DefaultValueText;
                        (plc.ParameterSetting?.GetEthernet2IPAddressParameter()).BufferValueText = ipAddress;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks one of three paths for a scanned device that has the same serial number as
        /// existing nodes.
        /// </summary>
        private void ExeDeviceMergeProgress(AddScannedDevModel addScannedDevModel, DeviceModel addDevInfo, NetworkNodeInfo masterDevice, int portId, IReadOnlyDictionary<NetworkNodeInfo, IDevice> sameProductSerialNumberList)
        {
            // Keeps only candidates that have network info for this port and fieldbus. This also
            // ensures the port key exists in NetworkInfoCollectionDict before the next lookup
            // reads it.
            Dictionary<NetworkNodeInfo, IDevice> tempSameProductSerialNumberAndPortList = sameProductSerialNumberList.Where(s => NetworkDataAPI.GetNetworkInfoList(s.Key, portId, addScannedDevModel.FieldbusType).Any())
                                                                                                                    .ToDictionary(kv => kv.Key, kv => kv.Value);
            // Compares only the first network entry on the port with the scanned address. Example:
            // candidates N1 (port address A) and N2 (port address B), scanned address B: N2 is
            // merged directly. With scanned address C, the user is asked about N1. With no
            // candidates on the port, the device is added as new.
            IEnumerable<NetworkNodeInfo> tempMatchDev = tempSameProductSerialNumberAndPortList.Keys.Where(s =>
                                                                                                s.NetworkInfoCollectionDict[portId].FirstOrDefault().IPAddress == addScannedDevModel.ScannedAddress);
            if (tempMatchDev.Any())
            {
                ExeTheSameProductSerialNumberAndIpProgress(addScannedDevModel, masterDevice, portId, tempMatchDev.FirstOrDefault());
            }
            else if (tempSameProductSerialNumberAndPortList.Any())
            {
                ExeTheSameProductSerialNumberAndNotTheSameIpProgress(addScannedDevModel, tempSameProductSerialNumberAndPortList.FirstOrDefault().Key, portId, masterDevice);
            }
            else
            {
                AddScanEdsDeviceProgress(addScannedDevModel, masterDevice, portId);
            }
        }

        /// <summary>
        /// Merges a scanned device into a node that already has the same serial number and IP. It
        /// logs start and success messages to the error list. A line is reconnected only when the
        /// scan came from a master, meaning MasterDeviceId is set.
        /// </summary>
        private void ExeTheSameProductSerialNumberAndIpProgress(AddScannedDevModel addScannedDevModel, NetworkNodeInfo masterDevice, int portId, NetworkNodeInfo mergeDevice)
        {
            bool canMasterAndSlaveConnected = true;
            string message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MERGE_DEVICE_START_MERGE"), addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ", "[" + mergeDevice.DeviceName + "]");
            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, message, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
            if (!string.IsNullOrEmpty(addScannedDevModel?.MasterDeviceId))
            {
                // The return value says whether the line could be connected automatically, and
                // feeds the manual-connect hint below. canMerge goes false only when both devices
                // are masters on different lines. In that case the callee has already added the
                // scanned device as a new node, so the merge is reported as failed and stops here.
                canMasterAndSlaveConnected = ExeLineConnectProgressAfterPLCScan(addScannedDevModel, masterDevice, mergeDevice, portId, out bool canMerge);
                if (!canMerge)
                {
                    message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_FAIL"), addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ", "[" + mergeDevice.DeviceName + "]", addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ");
                    fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, message, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), mergeDevice.DeviceName);
                    return;
                }
            }
            message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_SUCCESSFUL"), addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ", "[" + mergeDevice.DeviceName + "]");
            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, message, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
            if (canMasterAndSlaveConnected == false)
                fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MANNUAL_UPLOAD_AND_MANNUAL_CONNECT_NW_LINE"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), mergeDevice.DeviceName);
        }

        /// <summary>
        /// The IPs differ, so the user chooses. Yes (the default button) rewrites the existing
        /// node's IP on this port to the scanned address. No adds the scanned device as a separate
        /// node. Cancel or any other result leaves the topology unchanged.
        /// </summary>
        private void ExeTheSameProductSerialNumberAndNotTheSameIpProgress(AddScannedDevModel addScannedDevModel, NetworkNodeInfo mergeDevice, int portId, NetworkNodeInfo masterDevice)
        {
            // A null master means the device did not come from a PLC scan, so no line needs
            // reconnecting after the IP update.
            bool IsAddFromPlcScan() => masterDevice == null ? false : true;
            string tipMsg = string.Empty;
            tipMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_OPTION"), addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ", "[" + mergeDevice.DeviceName + "]");
            var msgBoxResult = MessageBoxService.Show(tipMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, ButtonType.Yes);
            switch (msgBoxResult)
            {
                case MessageBoxResult.Yes:
                    UpdateIpViaMappingPortId(mergeDevice, addScannedDevModel.ScannedAddress, portId);
                    if (IsAddFromPlcScan())
                    {
                        // The IP is already updated at this point. A false return only adds a hint
                        // to connect the line by hand, and a false canMerge adds a merge-failure
                        // message, but neither undoes the IP change.
                        if (ExeLineConnectProgressAfterPLCScan(addScannedDevModel, masterDevice, mergeDevice, portId, out bool canMerge) == false)
                            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MANNUAL_UPLOAD_AND_MANNUAL_CONNECT_NW_LINE"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), mergeDevice.DeviceName);

                        if (canMerge == false)
                        {
                            tipMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_FAIL"), addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ", "[" + mergeDevice.DeviceName + "]", addScannedDevModel.AddDeviceInfo.ProdType + " (" + addScannedDevModel.ScannedAddress + ") ");
                            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Info, tipMsg, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), mergeDevice.DeviceName);
                        }
                    }
                    break;
                case MessageBoxResult.No:
                    AddScanEdsDeviceProgress(addScannedDevModel, masterDevice, portId);
                    break;
                case MessageBoxResult.Cancel:
                default:
                    break;
            }
        }

        /// <summary>
        /// Connects the scanned node to its scanning master according to which of the two acts as
        /// master on this fieldbus and port. The out flag is set false in only one case: both are
        /// masters on different lines. Then the scanned device is added as a new node instead, and
        /// the method still returns true.
        /// </summary>
        private bool ExeLineConnectProgressAfterPLCScan(AddScannedDevModel addScannedDevModel, NetworkNodeInfo masterDevice, NetworkNodeInfo mergeDevice, int portId, out bool canMasterAndSlaveConnected)
        {
            bool masterIsDevice = IsExProtocolMaster(masterDevice, addScannedDevModel.FieldbusType, portId, out NetworkLineInfo masterNetWorkLine);
            bool scanDevIsDevice = IsExProtocolMaster(mergeDevice, addScannedDevModel.FieldbusType, portId, out NetworkLineInfo scanDevNetworkline);
            canMasterAndSlaveConnected = true;
            if (masterIsDevice && scanDevIsDevice)
            {
                if (masterNetWorkLine.NetworkLineID != scanDevNetworkline.NetworkLineID)
                {
                    AddScanEdsDeviceProgress(addScannedDevModel, masterDevice, portId);
                    canMasterAndSlaveConnected = false;
                }
                return true;
            }
            // If only the scanning master is a master, its first network entry's IP for the
            // fieldbus is passed along with the real port id. The merged node goes in the first
            // argument.
            if (!scanDevIsDevice && masterIsDevice)
            {
                string upLevelMasterIpAddress = string.Empty;
                upLevelMasterIpAddress = NetworkDataAPI.GetNetworkInfoList(masterDevice, addScannedDevModel.FieldbusType).FirstOrDefault().Item2.IPAddress;
                return ConnectEIPLineForMasterAndSlave(mergeDevice, masterDevice, upLevelMasterIpAddress, portId);
            }
            else
            {
                // In the other cases, the master goes first together with the scanned address.
                // Port -1 is passed instead of the real port id.
                return ConnectEIPLineForMasterAndSlave(masterDevice, mergeDevice, addScannedDevModel.ScannedAddress, -1);
            }
        }

        /// <summary>
        /// Writes the new IP into the node's parameter settings once for each TCPIP entry on the
        /// port. If the port has no TCPIP entry, nothing is written.
        /// </summary>
        private void UpdateIpViaMappingPortId(NetworkNodeInfo networkNodeInfo, string ipAddress, int portId)
        {
            IEnumerable<NetworkInfo> matchNws = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, portId)
                                                        .Where(x => x.InterfaceType == InterfaceType.TCPIP);
            foreach (var item in matchNws)
            {
                UpdateNetworkInfoToParaSetting(networkNodeInfo, portId.ToString(), ipAddress, null, false);
            }
        }
        #endregion ScanAddProgress

        #region UpdatePortUI
        /// <summary>
        /// Finds the port shape from a path-like id. The text before the first SLASH is the device
        /// container's Uid. The shape's Uid must contain both the full id and the fieldbus name.
        /// </summary>
        public void UpdatePortUIInNetworkTopology(string portIdSubString, string stationInfo, FieldbusType fieldbusType)
        {
            DiagramContainer tempContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(node => node.Uid == portIdSubString.Split(SLASH)[0]);
            DiagramItem tempItem = tempContainer?.Items.FirstOrDefault(item => item.Uid.Contains(portIdSubString) && item.Uid.Contains(fieldbusType.ToString()));
            if (tempItem is DiagramShape tempShape)
            {
                // A DOT at index 0 or no DOT at all shows the whole station text. Otherwise only
                // the last DOT-separated segment is shown, so an input of a, DOT, b, DOT, c
                // displays c. The font size is then refit to the new content.
                if (stationInfo.IndexOf(DOT) > 0)
                {
                    tempShape.Content = stationInfo.Split(DOT).LastOrDefault();
                }
                else
                {
                    tempShape.Content = stationInfo;
                }
                UpdatePortShapeFontSize(tempShape);
            }
        }
        #endregion UpdatePortUI

        #region ConfigurationCommnet
        /// <summary>
        /// When a node supports both ASCII (Modbus) and CANopen, the CANopen station takes its
        /// value from the Modbus station. Only the first network entry of each protocol is used,
        /// and the copy is skipped if either entry is missing.
        /// </summary>
        private void SyncModbusAndCANopenProtocolStation(NetworkNodeInfo networkNodeInfo)
        {
            List<FieldbusType> supportedFieldbus = NetworkDataAPI.GetSupportedFieldbus(networkNodeInfo);
            if (supportedFieldbus.Contains(FieldbusType.ASCII) && supportedFieldbus.Contains(FieldbusType.CANopen))
            {
                var tempModbusNi = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, FieldbusType.ASCII).FirstOrDefault().Item2;
                var tempCANopenNi = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, FieldbusType.CANopen).FirstOrDefault().Item2;
                if (tempModbusNi != null && tempCANopenNi != null)
                {
                    tempCANopenNi.StationInfo = tempModbusNi.StationInfo;
                }
            }
        }

        /// <summary>
        /// Joins localized strings around the device name in parentheses. Returns an empty string
        /// for a null node.
        /// </summary>
        private string GetA2DiffModbusInterfaceErrorMessage(NetworkNodeInfo devModel)
        {
            string message = string.Empty;
            if (devModel != null)
            {
                message = UIFrameworkManager.LanguageManager.GetString("NWC_DIFF_INTERFACE") + SPACE + LEFT_PARENTHESES + devModel.DeviceName + SPACE + UIFrameworkManager.LanguageManager.GetString("NWC_CONNECTION_NETWORKPARA") + RIGHT_PARENTHESES;
            }
            return message;
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits. Any non-ASCII fieldbus returns false without
        /// reading the CANopen mode, and so does a node whose mode cannot be read.
        /// </summary>
        public bool CheckASCANopenWorkingModeIsRemote(FieldbusType fieldbus, NetworkNodeInfo devModel)
        {
            return fieldbus == FieldbusType.ASCII
               && TryGetCANopenWorkingMode(devModel, out ASCANopenMode aSCANopenMode)
               && NetworkDataAPI.CheckASCANopenWorkingModeIsRemote(aSCANopenMode);
        }

        public bool CheckASCANopenWorkingModeIsDS301(FieldbusType fieldbus, NetworkNodeInfo devModel)
        {
            return fieldbus == FieldbusType.ASCII
                 && TryGetCANopenWorkingMode(devModel, out ASCANopenMode aSCANopenMode)
                 && NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(aSCANopenMode);
        }

        /// <summary>
        /// Returns false only when the node or the line is null. When the line holds devices,
        /// diagram containers for the other devices are deleted. When the line holds no devices,
        /// the line model and its horizontal connector are reset instead.
        /// </summary>
        public bool DeleteCANopenConfigOfNetworkNodeInfo(NetworkNodeInfo devModel, NetworkLineInfo nwLineModel)
        {
            var result = true;
            if (devModel != null && nwLineModel != null)
            {
                if (nwLineModel != null && nwLineModel.DeviceIndexDictionary.Count > 0)
                {
                    List<string> devIDList = nwLineModel.DeviceIndexDictionary.Keys.ToList();
                    // The ids come from dictionary keys, so they are unique. This removes the
                    // given node from the list once, which keeps its own container from being
                    // deleted.
                    devIDList.Remove(devModel.DeviceId);

                    foreach (var devID in devIDList)
                    {
                        // Devices that have an RTU master relation keep their containers, and only
                        // the rest are deleted. An empty id also passes this check.
                        if (string.IsNullOrEmpty(devID) || !RTUMasterRelationDict.Keys.Contains(devID))
                        {
                            IEnumerable<DiagramContainer> cons = this.Items.OfType<DiagramContainer>().Where(s => s.Uid == devID);
                            if (cons != null)
                            {
                                DeleteCaseOfDevicesOnly(cons);
                            }
                        }
                    }
                }
                else
                {
                    ResetModelAndHorizontalNWConnector(nwLineModel);
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds a topology node for a CANopen slave read back from a device. It returns false
        /// for a null slave or a missing EDS file, and otherwise returns the result of adding the
        /// node.
        /// </summary>
        public bool RecoverNetworkNodeInfoAfterCANopenUpload(CANopenSlave canopenSlave)
        {
            var result = true;
            if (canopenSlave != null)
            {
                if (File.Exists(canopenSlave.EdsFileName))
                {
                    // The lookup key is the file name after the last PATH_SPILT, cut at its first
                    // DOT. Example: a path ending in DRV.v2.eds gives DRV.
                    var firstFileName = canopenSlave.EdsFileName.Split(PATH_SPILT).LastOrDefault().Split(DOT).FirstOrDefault();
                    var prodItem = ProductListManager.GetThirdPartyProdListToolBoxItemViaEDSName(firstFileName);
                    result = SetEDSDeviceNameAndAddIntoTopology(prodItem, out NetworkNodeInfo addNetworkNodeInfo, false, null, canopenSlave.NodeId.ToString(), true);
                    // The created node's name and id are written back into the slave. If no node
                    // was created, both become null.
                    canopenSlave.Name = addNetworkNodeInfo?.DeviceName;
                    canopenSlave.DeviceId = addNetworkNodeInfo?.DeviceId;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        #endregion ConfigurationCommnet
    }
}
