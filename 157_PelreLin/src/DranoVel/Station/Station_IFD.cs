/*
 * Defines the IFD station type, which attaches IFD purchasing list and communication managers at
 * construction and builds its master node as NodeInfo_IFD. Unlike AH and AS, it sets no
 * HWTagManager here.
 */
using SolsaVel.Define.Enum;
using PelreLin.DIAStudio.Station;
using System;

using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.IProjectTreeManager;

namespace PelreLin.DranoVel.Station
{
    public class Station_IFD : StationBase
    {
        //---------------------------------------------建構式---------------------------------------------
        public Station_IFD(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService,
            Func<Guid, bool, (string, string)> getStationDirectoryPath, BindingListEx<ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_IFD(this);
            HWCommunicationManager = new HWCommunicationManager_IFD(this);
            // The instance is not stored, so any hookup to this station happens inside its
            // constructor.
            new DeviceOperationRuleManager(this);
        }

        //---------------------------------------------方法---------------------------------------------
        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // Passes true as the master flag regardless of isMasterNode, and casts the null
            // connector so the ConnectorSetting overload is chosen.
            return new NodeInfo_IFD(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }
}
