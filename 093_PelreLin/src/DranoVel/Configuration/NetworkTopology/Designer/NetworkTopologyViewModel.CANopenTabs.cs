using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTopologyViewModel: CANopen property tab handlers and parameter-setting sync.
    /// </summary>
    public partial class NetworkTopologyViewModel
    {
        /// <summary>
        /// A node ID or bit rate edited on the master tab goes into the master's parameter setting.
        /// </summary>
        private void MasterPropertyVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var master = (sender as MasterPropertyViewModel)?.CANopenConfigInfoModel?.CANopenMaster;
            if (master == null || (e.PropertyName != nameof(MasterPropertyViewModel.NodeID) && e.PropertyName != nameof(MasterPropertyViewModel.BaudRate)))
                return;
            UpdateCANopenMasterStationIdAndBitRate(master.DeviceId?.ToString(), master);
        }

        /// <summary>
        /// A node ID edited on a slave tab goes into the slave's parameter setting; a changed
        /// producer time is shown in the heartbeat lists of the other slaves.
        /// </summary>
        private void SlavePropertyVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var slaveVm = sender as SlavePropertyViewModel;
            var slave = slaveVm?.CANopenConfigInfoModel?.CurCANopenSlave;
            if (slave == null) return;
            string slaveId = slave.DeviceId.ToString();
            if (e.PropertyName == nameof(SlavePropertyViewModel.NodeID))
            {
                NetworkNodeInfo devModel = this.NetworkDevices.FirstOrDefault(s => s != null && s.DeviceId == slaveId);
                if (devModel == null) return;
                foreach (var nwInfoTuple in NetworkDataAPI.GetNetworkInfoList(devModel, FieldbusType.CANopen))
                {
                    if (UpdateNetworkInfoToParaSetting(devModel, nwInfoTuple.Item1.ToString(), slave.NodeId.ToString()))
                        nwInfoTuple.Item2.StationInfo = slave.NodeId.ToString();
                }
            }
            else if (e.PropertyName == nameof(SlavePropertyViewModel.HeartbeatProducerTime) && slaveVm.CANopenConfigInfoModel.CANopenSlaveList != null)
            {
                foreach (var other in slaveVm.CANopenConfigInfoModel.CANopenSlaveList.Where(s => s.DeviceId.ToString() != slaveId))
                    UpdateCANopenSlaveHbProducingTime(slaveVm.HeartbeatProducerTime, other, slaveId);
            }
        }

        /// <summary>
        /// Detaches the handlers from the CANopen master/slave tab of the device.
        /// </summary>
        private void UnsubscribeCANopenMasterSlaveVM(NetworkNodeInfo devModel)
        {
            if (devModel != null && this.NetworkTableViewModel != null
                && this.NetworkTableViewModel.DeviceMultiTableViewDict.TryGetValue(devModel.DeviceId, out DeviceMultiTableView view)
                && view.DataContext is DeviceMultiTableViewModel vm && vm.CANMultiTableVM != null)
            {
                if (vm.CANMultiTableVM.MasterPropertyVM != null)
                    vm.CANMultiTableVM.MasterPropertyVM.PropertyChanged -= MasterPropertyVM_PropertyChanged;
                if (vm.CANMultiTableVM.SlavePropertyVM != null)
                    vm.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
            }
        }

        /// <summary>
        /// Writes a station number / IP address of a port into the device's parameter setting.
        /// Returns false when the device has no parameter setting for that port.
        /// </summary>
        private bool UpdateNetworkInfoToParaSetting(NetworkNodeInfo devModel, string portId, string value, List<uint> occupiedAddrList = null, bool enableCurSchemeName = false)
        {
            if (devModel == null || !NetworkModelMappedIDeviceDic.ContainsKey(devModel))
                return false;
            DeviceParameterInfo para = NetworkParameterItemHelper.GetNWNeedParameter(NetworkModelMappedIDeviceDic[devModel], portId, devModel);
            if (para?.StationIP == null)
                return false;
            para.StationIP.BufferValueText = value;
            return true;
        }

        /// <summary>
        /// Two devices may share a CANopen network unless both work as DS301 master.
        /// A device whose working mode cannot be read counts as no master.
        /// </summary>
        private bool CheckIsValidCANopenConnect(NetworkNodeInfo devModel, NetworkNodeInfo otherDevModel)
        {
            if (devModel == null || otherDevModel == null)
                return false;
            return !(IsCANopenDS301Master(devModel) && IsCANopenDS301Master(otherDevModel));
        }

        /// <summary>
        /// The device may join the CANopen line when it may share the network with every device on it.
        /// </summary>
        private bool CheckIsValidCANopenConnect(NetworkNodeInfo devModel, NetworkLineInfo nwLineModel)
        {
            if (devModel == null || nwLineModel == null)
                return false;
            return GetConnectedDeviceModel(nwLineModel).Where(dev => dev.DeviceId != devModel.DeviceId)
                .All(dev => CheckIsValidCANopenConnect(devModel, dev));
        }

        private bool IsCANopenDS301Master(NetworkNodeInfo devModel)
        {
            return TryGetCANopenWorkingMode(devModel, out ASCANopenMode mode) && NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(mode);
        }

        /// <summary>
        /// Smallest index n from 1 for which no network line is named "{description of type}_n".
        /// </summary>
        private int GetNetworkLineIndex(Enum lineType)
        {
            string prefix = EnumHelper.GetDescription(lineType) + "_";
            int idx = 1;
            while (this.NetworkLines.Any(line => line.NetworkLineName == prefix + idx))
                idx++;
            return idx;
        }

        /// <summary>
        /// The devices standing on the line, in the order of its device dictionary.
        /// </summary>
        public IEnumerable<NetworkNodeInfo> GetConnectedDeviceModel(NetworkLineInfo nwLineModel)
        {
            return nwLineModel.DeviceIndexDictionary.Keys
                .Select(id => this.NetworkDevices.FirstOrDefault(dev => dev != null && dev.DeviceId == id))
                .Where(dev => dev != null).ToList();
        }

        /// <summary>
        /// Node IDs used on the CANopen network by the others: for the master all slaves; for a
        /// slave (the selected device) the master and the other slaves.
        /// </summary>
        private List<uint> GetCANopenNodeIDsExceptSelf(bool isMaster)
        {
            var nodeIds = new List<uint>();
            if (this.CANopenNetworkInfos == null)
                return nodeIds;
            if (!isMaster && this.CANopenNetworkInfos.Master?.DeviceId != null)
                nodeIds.Add(this.CANopenNetworkInfos.Master.NodeId);
            string selfId = this.CurSelectedDeviceModel?.DeviceId;
            nodeIds.AddRange(this.CANopenNetworkInfos.Slaves.Where(s => isMaster || s.DeviceId?.ToString() != selfId).Select(s => s.NodeId));
            return nodeIds;
        }

        /// <summary>
        /// Drops the cached table views of the devices, so the next generation builds them anew.
        /// </summary>
        private void UpdateDeviceMultiTableViewDict(List<string> deviceIds)
        {
            foreach (var deviceId in deviceIds)
                this.NetworkTableViewModel?.RemoveDeviceMultiTableView(deviceId);
        }

        /// <summary>
        /// A valid station number edited in the parameters goes to the port's network infos, the
        /// port shape, the port row and the line table row; the data exchange tables then follow.
        /// </summary>
        private void ParameterItem_PropertyChanged_UpdatePortStationId_Valid(string decimalValue, PelreLin.DranoVel.Configuration.CommonModel.NetworkInfoCollection portInfoCollection, DiagramShape portShape, PortListTableRowModel portRowModel, DeviceListTableRowModel lineRowModel, ref bool needUpdateDataExchange)
        {
            foreach (var item in portInfoCollection)
            {
                item.StationInfo = decimalValue;
                item.IsInvalidData = false;
            }
            if (portShape != null)
            {
                portShape.Content = decimalValue;
                UpdatePortShapeFontSize(portShape);
            }
            if (portRowModel != null)
                portRowModel.StationInfo = decimalValue;
            if (lineRowModel != null)
                lineRowModel.NetworkInfo = decimalValue;
            needUpdateDataExchange = true;
        }

        /// <summary>
        /// Device info of a scanned drive read through its card DDF; answered by the subscriber of GetVfdDevInfoEvent.
        /// </summary>
        internal Tuple<string, DeviceModel> GetVfdDevInfoByCardDDF(DeviceDescription cardDDF, string ipAddress)
        {
            return GetVfdDevInfoEvent?.Invoke(cardDDF, ipAddress);
        }

        private Tuple<string, DeviceModel> GetVfdDevInfoByCardDDFByCommgr(IDevice device, DeviceDescription cardDDF, string ipAddress)
        {
            return GetVfdDevInfoByCommgrEvent?.Invoke(device, cardDDF, ipAddress);
        }

        /// <summary>
        /// Parameter unit of a remote (RTU) node: its mapped device and controller module, answered by the subscriber.
        /// </summary>
        public IParametersUnit GetRTUParameterUnitByModel(NetworkNodeInfo networkNode)
        {
            NetworkModelMappedIDeviceDic.TryGetValue(networkNode, out IDevice device);
            return GetRTUParameterUnitEvent?.Invoke(device, networkNode.ControllerModule);
        }

        /// <summary>
        /// The CANopen tab may be edited for the master and for devices whose CANopen port works
        /// in DS301 mode; a PLC whose port works otherwise (remote, special, disabled) is locked.
        /// </summary>
        private bool GetIsCANopenTabEnable(NetworkNodeInfo devModel)
        {
            if (devModel.DeviceId == this.CANopenMasterNodeId)
                return true;
            return !TryGetCANopenWorkingMode(devModel, out ASCANopenMode mode) || NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(mode);
        }

        /// <summary>
        /// Takes the network data and whether the view is opened while data exchange tables are uploaded.
        /// </summary>
        public void InitViewModel(CommonNetworkData commonNetworkData, bool isUploadingDataExchangeStatus)
        {
            InitViewModel(commonNetworkData);
            this.IsUsedForDataExchange = commonNetworkData.IsUsedForDataExchange;
            InitNetworkNodesAndDic(commonNetworkData);
            this.IsUploadingDataExchangeStatus = isUploadingDataExchangeStatus;
        }

        /// <summary>
        /// Shows the station number / IP address on the port shape ("deviceId/portId...") and
        /// writes it into the device's parameter setting of that port.
        /// </summary>
        private void UpdatePortUIAndParaSetting(DiagramShape portShape, string value)
        {
            string[] uidParts = portShape?.Uid.Split(SLASH, ',');
            NetworkNodeInfo devModel = uidParts?.Length > 1 ? this.NetworkDevices.FirstOrDefault(dev => dev != null && dev.DeviceId == uidParts[0]) : null;
            if (devModel == null)
                return;
            portShape.Content = value;
            UpdatePortShapeFontSize(portShape);
            UpdateNetworkInfoToParaSetting(devModel, uidParts[1], value);
        }
    }
}
