using System;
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
    }
}
