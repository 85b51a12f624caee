/*
 * Defines the QUAMEVIK station type, which attaches its own purchasing list and communication
 * managers in the constructor and creates its master node as NodeInfo_QUAMEVIK.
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
    /// <summary>
    /// Station for the QUAMEVIK family. Its constructor takes no project list, and like IFD it sets up
    /// no tag manager.
    /// </summary>
    public class Station_QUAMEVIK : StationBase
    {
        //---------------------------------------------建構式---------------------------------------------
        public Station_QUAMEVIK(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_QUAMEVIK(this);
            HWCommunicationManager = new HWCommunicationManager_QUAMEVIK(this);
            // The rule manager is created without being stored, so its constructor has to do any
            // wiring to this station.
            new DeviceOperationRuleManager(this);
        }

        //---------------------------------------------方法---------------------------------------------
        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // The master flag is always true here, and the null connector is cast to select the
            // ConnectorSetting overload.
            return new NodeInfo_QUAMEVIK(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }
}
