using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel
    {
        /// <summary>
        /// MODBUS interface setting of an SOLRADEX-B2 drive: the value of the interface parameter.
        /// </summary>
        internal enum SOLRADEXModbusPort
        {
            USB = 0,
            RS485 = 1
        }

        #region Devices not in the project

        /// <summary>
        /// Places a device that has no project device (EDS, SCM or RTU node) into a topology that
        /// is already shown and rearranges the devices. Lines are left to the caller.
        /// </summary>
        public void DisplayNotProjectDeviceIntoTopology(NetworkNodeInfo newDevModel, AddScannedDevModel addScannedDevModel = null)
        {
            if (newDevModel == null || NetworkDevices.Contains(newDevModel))
                return;

            newDevModel.IsAddByScan |= addScannedDevModel != null;
            // The node goes right after the recorded interval shape, else at the end.
            int index = FrontDeviceIndexOfIntervalShape.HasValue
                ? Math.Min(FrontDeviceIndexOfIntervalShape.Value + 1, NetworkDevices.Count)
                : NetworkDevices.Count;
            NetworkDevices.Insert(index, newDevModel);
            if (FrontDeviceIndexOfIntervalShape != null && NeedToResetProperty)
            {
                FrontDeviceIndexOfIntervalShape = null;
                HasRecordIntervalShapeIndex = false;
            }

            ArrangeNetworkDevicesUI();
            IsModify?.Invoke();
        }

        /// <summary>
        /// Removes a device that has no project device: its lines, CANopen entry, node and tree
        /// node. Same order as the delete of a synced module.
        /// </summary>
        private void DoDeleteNonProjDevice(NetworkNodeInfo nonProjDevModel)
        {
            if (nonProjDevModel == null || !DeleteNetworkNodeInfoConnectedLine(nonProjDevModel))
                return;

            // RTUMasterRelationDict is left to the callers, which may be iterating it.
            DeleteCANopenNetworkInfos(nonProjDevModel);
            NetworkDevices.Remove(nonProjDevModel);
            ArrangeNetworkDevicesUI();
            SyncDeleteDiagramClipboard(nonProjDevModel.DeviceId);
            UpdateUnconnectedEDSTreeNodeEvent?.Invoke(nonProjDevModel, false);
            nonProjDevModel.Dispose();
        }

        /// <summary>
        /// Deletes the devices of the given containers (no lines). Project devices are handed to
        /// the project, which removes them and syncs back; the others are removed here.
        /// </summary>
        private void DeleteCaseOfDevicesOnly(IEnumerable<DiagramContainer> containers)
        {
            var containerList = containers?.ToList();
            if (containerList == null || containerList.Count == 0)
                return;

            UpdateConnectorPositionOfVerticalLines();
            var projectDeviceIds = new List<string>();
            foreach (var container in containerList)
            {
                var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == container.Uid);
                if (devModel == null)
                    continue;

                if (NetworkModelMappedIDeviceDic.ContainsKey(devModel))
                    projectDeviceIds.Add(devModel.DeviceId);
                else
                    DoDeleteNonProjDevice(devModel);
            }

            if (projectDeviceIds.Count > 0)
                DeleteDeviceEvent?.Invoke(projectDeviceIds);
        }

        #endregion

        #region Data exchange

        /// <summary>
        /// The connections on which the device is master on every connected port.
        /// </summary>
        private IEnumerable<IConnectionInfo> GetMasterConnections(NetworkNodeInfo devModel)
        {
            return devModel.ConnectionStatus.Connections.Where(conn => conn?.ConnectedPortInfoCollection != null
                && conn.ConnectedPortInfoCollection.Any()
                && conn.ConnectedPortInfoCollection.All(nwInfo => nwInfo.IsMaster));
        }

        private DataExNetworkInfo CreateDataExNetworkInfo(NetworkNodeInfo master, IConnectionInfo conn)
        {
            var nwInfo = conn.ConnectedPortInfoCollection.First();
            return new DataExNetworkInfo
            {
                FieldbusType = nwInfo.FieldbusType,
                DataExchStructVersion = nwInfo.DataExchStructVersion,
                MasterPortId = conn.PortID,
                NetworkLine = NetworkLines.FirstOrDefault(line => line.NetworkLineID == conn.ID),
                Master = master
            };
        }

        /// <summary>
        /// Rebuilds the data exchange items of the toolbar: one per master connection of the
        /// selected device. No selection leaves the list empty.
        /// </summary>
        internal void CreateDataExchangeToolBarItem()
        {
            if (NetworkTopologyDesignerToolBarVM == null)
                return;

            var items = new BarItemCollection();
            var devModel = CurSelectedDeviceModel;
            if (devModel != null && !IsUsedForDataExchange)
            {
                foreach (var conn in GetMasterConnections(devModel))
                {
                    var dataExInfo = CreateDataExNetworkInfo(devModel, conn);
                    items.Add(new BarButtonItem
                    {
                        Content = $"{dataExInfo.FieldbusType} {LEFT_PARENTHESES}{conn.PortID}{RIGHT_PARENTHESES}",
                        Command = DataExchangeCommand,
                        CommandParameter = dataExInfo
                    });
                }
            }

            NetworkTopologyDesignerToolBarVM.DataExChangeItems = items;
        }

        /// <summary>
        /// Opens the data exchange table of the master port. A missing line is looked up by the
        /// master port; CANopen tables get the network's master and slave list.
        /// </summary>
        public void DataExchangeExecute(DataExNetworkInfo dataExNetworkInfo)
        {
            if (dataExNetworkInfo?.Master == null)
                return;

            if (dataExNetworkInfo.NetworkLine == null)
            {
                var conn = dataExNetworkInfo.Master.ConnectionStatus.Connections.FirstOrDefault(c => c != null && c.PortID == dataExNetworkInfo.MasterPortId);
                dataExNetworkInfo.NetworkLine = NetworkLines.FirstOrDefault(line => line.NetworkLineID == conn?.ID);
            }

            if (dataExNetworkInfo.FieldbusType == FieldbusType.CANopen)
                dataExNetworkInfo.CANopenNetworkInfos = CANopenNetworkInfos;

            CreateDataExchangeEvent?.Invoke(dataExNetworkInfo);
        }

        private bool CanDataExchangeExecute(DataExNetworkInfo dataExNetworkInfo)
        {
            return !IsUsedForDataExchange && dataExNetworkInfo?.Master != null;
        }

        /// <summary>
        /// Sets the master of the line. A null Master makes the line's current master a slave.
        /// </summary>
        private void SetMasterExecute(DataExNetworkInfo dataExNetworkInfo)
        {
            var line = dataExNetworkInfo?.NetworkLine;
            if (line == null)
                return;

            string fieldbus = dataExNetworkInfo.FieldbusType.ToString();
            if (!string.IsNullOrEmpty(line.MasterDevicePort.Key))
            {
                UpdateHighlightPort(fieldbus, line.MasterDevicePort.Value.ToString(), line.MasterDevicePort.Key, false);
            }

            if (dataExNetworkInfo.Master == null)
            {
                line.MasterDevicePort = default(KeyValuePair<string, int>);
            }
            else
            {
                string masterId = dataExNetworkInfo.Master.DeviceId;
                int portId = line.DeviceIndexDictionary.TryGetValue(masterId, out int linePort) ? linePort : dataExNetworkInfo.MasterPortId;
                line.MasterDevicePort = new KeyValuePair<string, int>(masterId, portId);
                UpdateHighlightPort(fieldbus, portId.ToString(), masterId, true);
            }

            CreateDataExchangeToolBarItem();
            IsModify?.Invoke();
        }

        private bool CanSetMasterExecute(DataExNetworkInfo dataExNetworkInfo)
        {
            return !IsUsedForDataExchange && dataExNetworkInfo?.NetworkLine != null;
        }

        /// <summary>
        /// The devices on the line of the master's data exchange; the master's node is flagged
        /// IsMaster, the others not.
        /// </summary>
        public IEnumerable<NetworkNodeInfo> GetDataExchangeTableConnectedDeviceModel(FieldbusType fieldbusType, NetworkLineInfo networkLine, string masterDeviceId)
        {
            if (networkLine == null)
                return Enumerable.Empty<NetworkNodeInfo>();

            var devModels = GetConnectedDeviceModel(networkLine).ToList();
            devModels.ForEach(dev => dev.IsMaster = dev.DeviceId == masterDeviceId);
            return devModels;
        }

        public NetworkNodeInfo GetNetworkNodeInfo(string deviceId)
        {
            return NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceId);
        }

        /// <summary>
        /// Removes the connector "lineId/deviceId/portId" of the data exchange topology and its
        /// connection. False when no such connector or connection exists.
        /// </summary>
        public bool DeleteConnectorOfDataExchangeTopology(string connectorUid)
        {
            var parts = connectorUid?.Split(SLASH);
            if (parts == null || parts.Length < 3 || !Items.OfType<DiagramConnector>().Any(conn => conn.Uid == connectorUid))
                return false;

            var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == parts[1]);
            var connInfo = devModel?.ConnectionStatus.Connections.FirstOrDefault(conn => conn != null && conn.ID == parts[0] && conn.PortID.ToString() == parts[2]);
            if (connInfo == null)
                return false;

            DeleteSingleVerticalConnectorAndUpdateModel(devModel, connInfo);
            return true;
        }

        /// <summary>
        /// Restores the data exchange instance of every EtherNet/IP adapter master port from the
        /// current masters; instances that exist are kept.
        /// </summary>
        public void CompareMasterInfo_RebuildDataExchangeTable()
        {
            Action rebuild = () =>
            {
                foreach (var master in NetworkDevices.ToList())
                {
                    foreach (var conn in GetMasterConnections(master).Where(c => c.ConnectedPortInfoCollection.Any(nw => nw.FieldbusType == FieldbusType.ETHERNETIP_ADAPTER)).ToList())
                    {
                        var dataExInfo = CreateDataExNetworkInfo(master, conn);
                        dataExInfo.FieldbusType = FieldbusType.ETHERNETIP_ADAPTER;
                        if (dataExInfo.NetworkLine != null)
                            RestoreDataExchangeInstanceEvent?.Invoke(dataExInfo, null);
                    }
                }
            };
            if (Application.Current?.Dispatcher != null)
                Application.Current.Dispatcher.Invoke(rebuild);
            else
                rebuild();
        }

        #endregion

        #region CANopen

        /// <summary>
        /// Registers CANopen devices in CANopenNetworkInfos: the first master found and the slaves
        /// with an EDS file. A null device takes all devices. A device already registered gets
        /// its node id from the station, except on a loaded file, whose values stay.
        /// </summary>
        public void InitCANopenNetworkInfos(NetworkNodeInfo devModel, bool isLoadedFile)
        {
            CANopenNetworkInfos = CANopenNetworkInfos ?? new CANopenNetwork();
            var devModels = devModel == null ? NetworkDevices.ToList() : new List<NetworkNodeInfo> { devModel };
            foreach (var dev in devModels)
            {
                var masterInfo = NetworkDataAPI.GetNetworkInfoList(dev, FieldbusType.CANOpen_Communication).FirstOrDefault(x => x.Item2 != null && x.Item2.IsMaster).Item2;
                bool canBeMaster = masterInfo != null && (CANopenMasterNodeId == null || CANopenMasterNodeId == dev.DeviceId);
                var canInfo = canBeMaster ? masterInfo : NetworkDataAPI.GetNetworkInfoList(dev, FieldbusType.CANopen).FirstOrDefault().Item2;
                if (canInfo == null || !uint.TryParse(canInfo.StationInfo, out uint nodeId))
                    continue;

                CANopenSlave slave = null;
                bool isRegisteredMaster = dev.DeviceId == CANopenMasterNodeId && CANopenNetworkInfos.Master != null;
                if (isRegisteredMaster || CANopenNetworkInfos.GetSlave(dev.DeviceId, ref slave))
                {
                    if (!isLoadedFile)
                    {
                        if (isRegisteredMaster)
                            CANopenNetworkInfos.Master.NodeId = nodeId;
                        else
                            slave.NodeId = nodeId;
                    }
                    continue;
                }

                if (canBeMaster)
                {
                    CANopenNetworkInfos.AddMaster(dev.DeviceId, nodeId, dev.DeviceName);
                    CANopenMasterNodeId = dev.DeviceId;
                    continue;
                }

                string edsPath = GetCANopenEdsPath(dev);
                if (!string.IsNullOrEmpty(edsPath))
                {
                    CANopenNetworkInfos.AddSlave(dev.DeviceId, nodeId, dev.DeviceName, edsPath);
                }
            }
        }

        private static string GetCANopenEdsPath(NetworkNodeInfo dev)
        {
            if (dev.DeviceDescription is DeviceDescription ddf)
            {
                var title = ddf.Product.GetDocumentTitles(PelreLin.DranoVel.Product.DescriptionFile.WorkingMode.SendData).FirstOrDefault();
                return title == null ? null : EDSManager.GetEdsPathByName(title, FieldbusType.CANopen);
            }
            return EDSManager.GetEdsPathByName(dev.EDSNetworkNodeCANopenInfo?.EdsName, FieldbusType.CANopen);
        }

        #endregion

        #region Scan

        /// <summary>
        /// Adds a scanned device. A product of the catalogue becomes a project device, unless an
        /// Ethernet controller with the same serial number is already in the topology, which is
        /// merged. Other devices are added by their EDS/SCM description.
        /// </summary>
        public void AddScannedDevice(AddScannedDevModel addScannedDevModel)
        {
            DeviceModel addDevInfo = addScannedDevModel?.AddDeviceInfo;
            if (addDevInfo == null)
                return;

            MyResult<DeviceXmlDataModel> deviceXmlResult = NetworkDataAPI.GetDeviceXmlModelByQipCode(addDevInfo.ProdClassCode, addDevInfo.ProdCode);
            if (!deviceXmlResult)
            {
                AddScanSCMProgress(addScannedDevModel, addDevInfo);
                return;
            }

            if (NetworkDataAPI.IsValidateIp(addScannedDevModel.ScannedAddress)
                && GetProductSerialNumber(addDevInfo.ProdClassCode, addDevInfo.ProdCode, addDevInfo.LatestVer, addScannedDevModel.ScannedAddress, out string serialNumber))
            {
                var sameSerialNumberDevices = GetDevices(addDevInfo.ProdType, serialNumber);
                if (sameSerialNumberDevices.Any())
                {
                    GetPortId(addDevInfo.ProdClassCode, addDevInfo.ProdCode, addDevInfo.LatestVer, addScannedDevModel.ScannedAddress, out int portId);
                    var masterDevice = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == addScannedDevModel.MasterDeviceId);
                    ExeDeviceMergeProgress(addScannedDevModel, addDevInfo, masterDevice, portId, sameSerialNumberDevices);
                    return;
                }
            }

            AddScannedDeviceEvent?.Invoke(addScannedDevModel, deviceXmlResult.ReturnValue.ProdCatalog);
        }

        /// <summary>
        /// Adds one scanned SCM device: a TCP/IP one by its EDS name, others as SCM CANopen node.
        /// </summary>
        public void AddSingleSCMDevice(AddScannedDevModel addScannedDevModel)
        {
            if (addScannedDevModel == null)
                return;

            if (addScannedDevModel.FieldbusType == FieldbusType.TCPIP)
                SetEDSDeviceNameAndAddIntoTopology(addScannedDevModel.EdsName, addScannedDevModel, false, null, addScannedDevModel.AddDeviceInfo?.ProdType);
            else
                SetSCMEDSDeviceNameAndAddIntoTopology(addScannedDevModel);
        }

        /// <summary>
        /// Adds the scanned device as a new node and connects it to the master's line.
        /// </summary>
        private void AddScanEdsDeviceProgress(AddScannedDevModel addScannedDevModel, NetworkNodeInfo masterDevice, int portId)
        {
            var newDevModel = SetEDSDeviceNameAndAddIntoTopology(addScannedDevModel.EdsName, addScannedDevModel, false, null, addScannedDevModel.AddDeviceInfo?.ProdType, portId);
            if (newDevModel != null && masterDevice != null)
            {
                ConnectEIPLineForMasterAndSlave(masterDevice, newDevModel, addScannedDevModel.ScannedAddress);
            }
        }

        /// <summary>
        /// Whether the device already sits on a line of the fieldbus: the connection of the port
        /// first, else any connection of the fieldbus. The line found is given out.
        /// </summary>
        private bool IsExProtocolMaster(NetworkNodeInfo devModel, FieldbusType fieldbusType, int portId, out NetworkLineInfo networkLine)
        {
            networkLine = null;
            if (devModel == null)
                return false;

            var fieldbusConns = devModel.ConnectionStatus.Connections
                .Where(conn => conn != null && (conn.FieldbusType == fieldbusType || (conn.ConnectedPortInfoCollection?.Any(nw => nw.FieldbusType == fieldbusType) ?? false)))
                .ToList();
            var connInfo = fieldbusConns.FirstOrDefault(conn => conn.PortID == portId) ?? fieldbusConns.FirstOrDefault();
            networkLine = connInfo == null ? null : NetworkLines.FirstOrDefault(line => line.NetworkLineID == connInfo.ID);
            return networkLine != null;
        }

        /// <summary>
        /// Connects the devices just added by a scan (the last count nodes) to the master's line
        /// of the scanned fieldbus.
        /// </summary>
        private void ConnectScannedDevices(FieldbusType fieldbusType, int count, string masterDeviceId)
        {
            var lineFieldbus = fieldbusType == FieldbusType.CANopenSDO ? FieldbusType.CANopen : fieldbusType;
            var master = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterDeviceId);
            if (master == null || count <= 0)
                return;

            QuickConnectionNetworkDevice ToQuickConnectionDevice(NetworkNodeInfo dev)
            {
                var nwInfo = NetworkDataAPI.GetNetworkInfoList(dev, lineFieldbus).FirstOrDefault();
                if (nwInfo.Item2 == null)
                    return null;
                return new QuickConnectionNetworkDevice
                {
                    ID = dev.DeviceId,
                    Name = dev.DeviceName,
                    Ports = new List<QuickConnectionNetworkPort> { new QuickConnectionNetworkPort { ID = nwInfo.Item1, IsSelected = true, CanSelect = true } }
                };
            }

            var masterList = new[] { master }.Select(ToQuickConnectionDevice).Where(dev => dev != null).ToList();
            var slaveList = NetworkDevices.Where(dev => dev.DeviceId != masterDeviceId).Reverse().Take(count)
                .Select(ToQuickConnectionDevice).Where(dev => dev != null).ToList();
            if (masterList.Count == 0 || slaveList.Count == 0)
                return;

            ConnectSelectedDevices(EnumHelper.GetDescription(lineFieldbus), masterList, slaveList, masterDeviceId, true);
        }

        #endregion

        #region Hardware configuration sync

        /// <summary>
        /// Adds an RTU of the master's remote rack as a node and moves the master's RTUs onto the
        /// master's line of that fieldbus.
        /// </summary>
        public void SyncAddRTUinNetworkModel(string masterId, FieldbusType fieldbusType, IControllerModuleBase controllerModule, IVirtualRack virtualRack)
        {
            if (string.IsNullOrEmpty(masterId) || controllerModule == null)
                return;

            RTUMasterRelationDict[controllerModule.ID.ToString()] = masterId;
            if (!SyncAddModuleInNetworkTopology(masterId, controllerModule, virtualRack))
                return;

            var master = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterId);
            if (master != null && IsExProtocolMaster(master, fieldbusType, -1, out NetworkLineInfo masterLine))
            {
                ChangeConnectedLineForRTU(master, masterLine, fieldbusType);
            }
        }

        public void CheckAndUpdateRTUModuleFunctionCard(IControllerModuleBase controllerModule)
        {
            Module_Event_ChangeFunctionCard(controllerModule);
        }

        public void CheckAndUpdateVFDCommCard(string deviceId, IHWModuleBase vfdCard)
        {
            if (string.IsNullOrEmpty(deviceId) || vfdCard == null)
                return;
            DoCheckAndUpdateVFDCommCard(deviceId, vfdCard);
        }

        /// <summary>
        /// Renames the RTU node after its remote rack moved in the rack list.
        /// </summary>
        public void UpdateNameOfRTU(string masterId, FieldbusType fieldbusType, IVirtualRack virtualRack, IControllerModuleBase controllerModule)
        {
            var rtu = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == controllerModule.ID.ToString() && (dev.MasterIdOfModule == null || dev.MasterIdOfModule == masterId));
            if (rtu == null)
                return;

            rtu.VirtualRack = virtualRack as VirtualRack;
            UpdateDeviceNameByUsers(controllerModule.ModuleName + UNDERSCORE.ToString() + controllerModule.Index.ToString(), rtu.DeviceId);
        }

        public void SetEIPRTUAutoAssignNwinfo(bool needAutoAssign)
        {
            _isEIPRTUAutoAssignNwInfo = needAutoAssign;
        }

        /// <summary>
        /// Restores the hardware configuration sync of the mapped PLC slaves.
        /// </summary>
        public void RecoverPLCHwconfigInfoWhenInit()
        {
            foreach (var pair in NetworkModelMappedIDeviceDic.ToList())
            {
                if (pair.Key.ProductClass == ProductClassCode.Plc
                    && (pair.Key.DeviceDescription as DeviceDescription)?.Product.ProductFunction == HWProductFunction.Slave
                    && IsProjectDeviceHasHwConfigCapability(pair.Value))
                {
                    RecoverHwconfigSyncEvent?.Invoke(pair.Value);
                }
            }
        }

        /// <summary>
        /// Restores the communication card of the mapped drives.
        /// </summary>
        public void RecoverVfdHwconfigInfoWhenInit()
        {
            foreach (var pair in NetworkModelMappedIDeviceDic.ToList())
            {
                if (pair.Key.ProductClass == ProductClassCode.Vfd)
                {
                    RecoverVFDCommCardSyncEvent?.Invoke(pair.Value);
                }
            }
        }

        /// <summary>
        /// Brings the EtherNet/IP ports of the loaded PLCs in line with their Ethernet2 operating
        /// mode; the messages go to the error list.
        /// </summary>
        public void RecoverPLCEIPportWhenInit()
        {
            foreach (var pair in NetworkModelMappedIDeviceDic.ToList())
            {
                if (pair.Value is PelreLin.DranoVel.PLC.Devices.PLCDeviceBase plc)
                {
                    UpdateDVPEX3_EIPPort(pair.Key, plc.Ethernet2OpMode, out string message);
                    if (!string.IsNullOrEmpty(message))
                    {
                        fileFormatRepositoy.ShowMessageInErrorListLayout(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning, message,
                            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), pair.Key.DeviceName);
                    }
                }
            }
        }

        /// <summary>
        /// Gateways keep one station and address on all protocols of a port.
        /// </summary>
        private void SyncProtocolStationAndPort(NetworkNodeInfo networkNodeInfo)
        {
            foreach (var portInfos in networkNodeInfo.NetworkInfoCollectionDict.Values)
            {
                var first = portInfos.FirstOrDefault();
                foreach (var nwInfo in portInfos.Skip(1))
                {
                    nwInfo.StationInfo = first.StationInfo;
                    nwInfo.IPAddress = first.IPAddress;
                }
            }
            SyncModbusAndCANopenProtocolStation(networkNodeInfo);
        }

        #endregion

        #region Online status

        private void DeviceStatus_DataChanged(IDevice device, DeviceEventArgs args)
        {
            if (device == null)
                return;
            if (Application.Current?.Dispatcher != null)
                Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateDeviceOnlineStatusOnNetwork(device, device.IsOnLine)));
            else
                UpdateDeviceOnlineStatusOnNetwork(device, device.IsOnLine);
        }

        /// <summary>
        /// Shows the online state of the device on its node: run lamp, error/warning lamp and the
        /// EtherNet/IP MS/NS lamps; offline hides them.
        /// </summary>
        public void UpdateDeviceOnlineStatusOnNetwork(IDevice device, bool isOnline)
        {
            var devModel = NetworkModelMappedIDeviceDic.FirstOrDefault(pair => pair.Value == device).Key
                ?? networkModelMappedGeneralDeviceDic.FirstOrDefault(pair => pair.Value == device).Key;
            if (devModel == null)
                return;

            devModel.IsOnline = isOnline;
            if (isOnline)
            {
                devModel.LightImageVisible = Visibility.Visible;
                devModel.LightImageSource = NetworkDataAPI.GetLightImage(device.DeviceStatus);
                devModel.StatusImageVisible = Visibility.Visible;
                devModel.StatusImageSource = NetworkDataAPI.GetStatusImage(device.HasDeviceWarning, device.HasDeviceError);
            }
            else
            {
                devModel.LightImageVisible = Visibility.Hidden;
                devModel.StatusImageVisible = Visibility.Hidden;
            }
            UpdateEIPMSNSLampUI(devModel, device);
        }

        /// <summary>
        /// Stops the view model from listening to the CANopen tabs and parameters of its devices.
        /// </summary>
        public void UnsubscribePropertyChangedEvent(NetworkTopologyViewModel topologyVM)
        {
            if (topologyVM == null)
                return;
            foreach (var devModel in topologyVM.NetworkDevices.ToList())
            {
                topologyVM.UnsubscribeCANopenMasterSlaveVM(devModel);
            }
            topologyVM.UnSubscribeParaSettingEvents();
        }

        #endregion

        #region Connection copy of one device

        public XElement AppendSpecifyDeviceXml(object targetDeviceId)
        {
            return AppendSCMDeviceData(targetDeviceId?.ToString(), new XElement("SpecifyDevice"));
        }

        /// <summary>
        /// Puts back the SCM modules of the device that the hardware holds, then its connections
        /// from the xml.
        /// </summary>
        public void ParseSpecifyDeviceXml(object targetDeviceId, XElement xElement,
            Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>> autoConnectInfo)
        {
            string deviceId = targetDeviceId?.ToString();
            if (string.IsNullOrEmpty(deviceId) || xElement == null)
                return;

            if (autoConnectInfo != null && autoConnectInfo.TryGetValue(deviceId, out var modules))
            {
                var projDev = ProjectDevices?.FirstOrDefault(dev => dev.ID.ToString() == deviceId);
                var virtualRack = projDev == null ? null : GetSCMMasterVirtualRack?.Invoke(projDev);
                foreach (var module in modules.Where(m => m?.Item2 != null && !NetworkDevices.Any(dev => dev.DeviceId == m.Item2.ID.ToString())))
                {
                    CheckAndUpdateMainRackNIOModule(deviceId, module.Item1, module.Item2, module.Item3, virtualRack, true);
                }
            }

            ParserSCMDeviceData(deviceId, xElement);
        }

        #endregion

        #region Upload and line checks

        /// <summary>
        /// The device on the line (other than the master) whose port on the line has the uploaded
        /// address or station.
        /// </summary>
        private NetworkNodeInfo GetMatchedSlaveDevice(string masterDeviceId, UploadSlaveDevModel slaveDevModel, NetworkLineInfo networkLine)
        {
            if (slaveDevModel == null || networkLine == null)
                return null;

            foreach (var pair in networkLine.DeviceIndexDictionary)
            {
                if (pair.Key == masterDeviceId)
                    continue;
                var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key);
                if (devModel != null && NetworkDataAPI.GetNetworkInfoList(devModel, pair.Value)
                        .Any(nwInfo => nwInfo.IPAddress == slaveDevModel.NetworkInfo || nwInfo.StationInfo == slaveDevModel.NetworkInfo))
                {
                    return devModel;
                }
            }
            return null;
        }

        /// <summary>
        /// True when a device already on the Modbus line uses another interface (e.g. RS232 and
        /// RS485) than the port being connected.
        /// </summary>
        private bool CheckDifferentInterfaceTypeInModbus(string networkLineId, InterfaceType interfaceType, NetworkNodeInfo curDevModel)
        {
            var line = NetworkLines.FirstOrDefault(l => l.NetworkLineID == networkLineId);
            if (line == null)
                return false;

            foreach (var pair in line.DeviceIndexDictionary)
            {
                if (pair.Key == curDevModel?.DeviceId)
                    continue;
                var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key);
                if (devModel != null && NetworkDataAPI.GetNetworkInfoList(devModel, pair.Value, FieldbusType.Modbus)
                        .Any(nwInfo => nwInfo.InterfaceType != interfaceType))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
