using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.Structure;

namespace SolsaVel.Station
{
    // The station families that the project-tree managers (016, 017, 034, 046) and the configurator
    // (209) create. Their tag and device-rule managers are not in the tree yet.

    /// <summary>
    /// Station of an AS controller; it also keeps the data exchange tables of its EtherNet/IP networks.
    /// </summary>
    public class Station_AS : StationBase
    {
        public Station_AS(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, BindingListEx<ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_AS(this);
            HWCommunicationManager = new HWCommunicationManager_AS(this);
            new DataExchangeManager_AS(this);
            // No tag manager keeps tags for this station (HWTagManager stays null): the hardware
            // download finds the tags of its nodes empty.
            MasterNode.GetAllNodeRecentTagRawData = () => new byte[0];
            MasterNode.IsAllNodeTagEmpty = () => true;
        }

        /// <summary>
        /// Modules of the master node, then those of the AS-RTU slaves linked to it, network by network.
        /// </summary>
        public IEnumerable<ModuleBase> GetAllModuleBaseList()
        {
            var allModuleBaseList = new List<ModuleBase>();
            allModuleBaseList.AddRange(MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase));
            foreach (var network in Networks.OfType<Network.EtherNetIP.Network>())
            {
                foreach (var rtu in network.GetConnectedToMasterNodeAsRtuSlaves())
                {
                    allModuleBaseList.AddRange((rtu.NodeInfoShell as NodeInfo_AS).GetAllModuleInfoList().Select(y => y.Modulebase));
                }
            }
            return allModuleBaseList;
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new NodeInfo_AS(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }

    public class Station_AH : StationBase
    {
        public Station_AH(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, BindingListEx<ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_AH(this);
            HWCommunicationManager = new HWCommunicationManager_AH(this);
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new NodeInfo_AH(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }

    public class Station_IFD : StationBase
    {
        public Station_IFD(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, BindingListEx<ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_IFD(this);
            HWCommunicationManager = new HWCommunicationManager_IFD(this);
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new NodeInfo_IFD(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }

    public class Station_QUAMEVIK : StationBase
    {
        public Station_QUAMEVIK(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWCommunicationManager = new HWCommunicationManager_QUAMEVIK(this);
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new NodeInfo_QUAMEVIK(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }
}
