/*
 * Defines a station that creates mock node info for its master node and builds its hardware tag
 * manager through a factory the caller supplies. Both constructors let the base class set itself
 * up first, then pass the new instance to that factory, whose result is stored in HWTagManager.
 */
using SolsaVel.Define.Enum;
using PelreLin.DranoVel.Station;
using System;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DIAStudio.Network.EtherCAT;

namespace PelreLin.DIAStudio.Station
{
    public class MockEcatNetworksStation : StationBase
    {
        public MockEcatNetworksStation(Guid stationId, 
                                         IMessageBoxService messageBoxService, 
                                         Func<Guid, bool, (string UserFolderPath, string DiaFileName)> getStationDirectoryPath, 
                                         Guid masterNodeIdFromFile, 
                                         Func<StationBase, HWTagManager> createHWTagManager) : base(
                                       stationId, 
                                       messageBoxService,
                                       getStationDirectoryPath,
                                       masterNodeIdFromFile)
        {
            // This runs after the base constructor has finished, so the factory receives a station
            // whose base state is already set.
            this.HWTagManager = createHWTagManager(this);
        }

        /// <summary>
        /// This overload gives the base class only the master id, and then builds the tag manager
        /// the same way.
        /// </summary>
        public MockEcatNetworksStation(Func<StationBase, HWTagManager> createHWTagManager, Guid master) : base(master)
        {
            this.HWTagManager = createHWTagManager(this);
        }

        protected override NodeInfoBase CreateMasterNodeInfo(
            int deviceId,
            Guid newNodeId,
            IMessageBoxService messageBoxService,
            bool isMasterNode,
            RoughProductSeries hostDevice)
        {
            // Passes true for the master flag whatever isMasterNode holds, and null as the final
            // argument, while the other parameters are forwarded.
            return new NodeInfo_Mock(newNodeId, deviceId, messageBoxService, true, hostDevice, null);
        }
    }
}
