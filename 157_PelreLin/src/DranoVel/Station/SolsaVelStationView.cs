using System;
using System.Linq;
using PelreLin.DIAStudio.Station;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;

namespace PelreLin.DranoVel.Station
{
    /// <summary>
    /// A SolsaVel.Station station (the hardware configurator's) as the device-range rules of this namespace
    /// read a station: the same id, master node, networks and folders. Building one gives the master node the
    /// rule that DeviceRangeRuleManager picks for it.
    /// </summary>
    public class SolsaVelStationView : StationBase
    {
        [ThreadStatic]
        private static NodeInfoBase _masterNode;

        public SolsaVelStationView(SolsaVel.Station.StationBase station, IMessageBoxService messageBoxService)
            : base(station.Id, messageBoxService, (id, buffered) => station.GetStationDirectoryPath(buffered), (_masterNode = station.MasterNode).Id)
        {
            station.Networks.CollectionChanged += (s, e) => CopyNetworks(station);
            CopyNetworks(station);
            new DeviceRangeRuleManager(this);
        }

        private void CopyNetworks(SolsaVel.Station.StationBase station)
        {
            Networks.Clear();
            foreach (var network in station.Networks)
            {
                Networks.Add(network);
            }
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return _masterNode;
        }

        /// <summary>
        /// Keeps the copy's networks those of the station, network by network: what the rules and tag managers
        /// keep of a network comes and goes with it.
        /// </summary>
        internal static void Follow(SolsaVel.Station.StationBase station, ObservableCollectionEx<NetworkBase> copy)
        {
            void Copy()
            {
                foreach (var network in copy.Except(station.Networks).ToList())
                {
                    copy.Remove(network);
                }
                foreach (var network in station.Networks.Except(copy).ToList())
                {
                    copy.Add(network);
                }
            }
            station.Networks.CollectionChanged += (s, e) => Copy();
            Copy();
        }
    }

    /// <summary>
    /// This namespace's AH station (its tag manager and operation rule) over a SolsaVel.Station station: the
    /// master node is that station's, and its networks follow that station's.
    /// </summary>
    public class SolsaVelStation_AH : Station_AH
    {
        [ThreadStatic]
        private static NodeInfoBase _masterNode;

        public SolsaVelStation_AH(SolsaVel.Station.StationBase station, IMessageBoxService messageBoxService)
            : base(station.Id, -1, messageBoxService, (id, buffered) => station.GetStationDirectoryPath(buffered), null, (_masterNode = station.MasterNode).Id)
        {
            SolsaVelStationView.Follow(station, Networks);
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return _masterNode;
        }
    }
}
