/*
 * Defines the AH station type: its constructor attaches AH-specific purchasing list, communication
 * and tag managers to the new station, and its master node is built as an AH node info.
 */
using SolsaVel.Define.Enum;
using PelreLin.DIAStudio.Station;
using System;

using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication.ConnectorSource;

namespace PelreLin.DranoVel.Station
{
    public class Station_AH : StationBase
    {
        //---------------------------------------------建構式---------------------------------------------
        public Station_AH(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService,Func<Guid,bool,(string, string)> getStationDirectoryPath, BindingListEx<SolsaVel.IProjectTreeManager.ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_AH(this);
            HWCommunicationManager = new HWCommunicationManager_AH(this);
            HWTagManager = new HWTagManager_AH(this);
            // The instance is not kept here, so any link it holds to the station has to be made
            // inside its constructor from the reference passed in.
            new DeviceOperationRuleManager(this);
        }

        //---------------------------------------------方法---------------------------------------------

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // Always passes true as the master flag, whatever isMasterNode says. The null
            // connector setting is cast so the call binds to the constructor overload that takes a
            // ConnectorSetting.
            return new NodeInfo_AH(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }
}
