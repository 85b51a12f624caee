/*
 * Defines a station whose master node is a mock node. It overrides the base class hook that
 * creates the master node so that it returns a NodeInfo_Mock. When it is constructed, it builds
 * its hardware tag manager by passing itself to a factory supplied by the caller.
 */
namespace SolsaVel.Station
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.Contracts;
    using System.Windows.Forms;
    using Common.Communication;
    using SolsaVel.Common.Interface.DescriptionFile;
    using Common.Logger;
    using Common.Utility;
    using DescriptionFile.Manager;
    using Language;
    using MoreLinq.Extensions;
    using Network.EtherCAT;
    using Network.Structure;

    using MoreLinq;
    using SolsaVel.Define.Enum;

    using Station.Core;


    using ProjectFile.V0008;

    public class MockEcatNetworksStation : StationBase
    {
        public MockEcatNetworksStation(Guid stationId,
            IMessageBoxService messageBoxService,
            Func<Guid, bool, ValueTuple<string, string>> getStationDirectoryPath,
            Guid masterNodeIdFromFile,
            Func<StationBase, HWTagManager> createHWTagManager)
            : base(stationId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            // The factory receives this station after the base constructor has run, so it can read
            // any state that constructor set.
            this.HWTagManager = createHWTagManager.Invoke(this);
        }

        public MockEcatNetworksStation(Func<StationBase, HWTagManager> createHWTagManager)
        {
            this.HWTagManager = createHWTagManager.Invoke(this);
        }

        #region Protected Methods

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // Passes true for the master flag whatever isMasterNode holds, and null for the last
            // argument, while the node ID, device ID, message box service and host device are
            // passed through as given.
            return new NodeInfo_Mock(newNodeId,
                deviceId,
                messageBoxService,
                true,
                hostDevice,
                null);
        }

        #endregion Protected Methods
    }
}
