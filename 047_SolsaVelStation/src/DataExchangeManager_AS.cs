using System;
using System.Collections.Specialized;
using System.Linq;
using MoreLinq;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Network_EtherNetIP = SolsaVel.Network.EtherNetIP.Network;

namespace SolsaVel.Station
{
    /// <summary>
    /// Keeps the data exchange tables of an AS station's EtherNet/IP master in step with its
    /// connections: a connection on the master adds or drops the table of its bus, and a removed
    /// network empties the tables of its master modules. (The per-slave rows that the tables hold
    /// for connections on slaves are not brought in yet.)
    /// </summary>
    public class DataExchangeManager_AS
    {
        /// <summary>
        /// Off while a bulk change (such as loading a project) adds connections one by one.
        /// </summary>
        public static bool RaiseCollectionChangedEvents { get; set; } = true;

        protected Station_AS _station;

        public DataExchangeManager_AS(Station_AS station)
        {
            _station = station;
            _station.Networks.CollectionChanged += Networks_CollectionChanged;
        }

        void Networks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var network in e.NewItems.OfType<Network_EtherNetIP>())
                    {
                        network.Connections.CollectionChanged += Connections_CollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var network in e.OldItems.OfType<Network_EtherNetIP>())
                    {
                        network.Connections.CollectionChanged -= Connections_CollectionChanged;
                        network.MasterNode.CommunicationModuleBaseList.ForEach(x => x.FieldBus.EtherNetIp?.DataExchangeBehavior.DataExchangeTableList.Clear());
                    }
                    break;
            }
        }

        void Connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!RaiseCollectionChangedEvents)
                return;

            if (e.OldItems != null && (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace))
            {
                foreach (ConnectionInfo connection in e.OldItems)
                {
                    var network = MasterNetwork(connection);
                    network?.MasterNode.CommunicationModuleBaseList
                        .FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId))?.FieldBus.EtherNetIp.DataExchangeBehavior
                        .RemoveDataExchangeTable(connection.BusId);
                }
            }
            if (e.NewItems != null && (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace))
            {
                foreach (ConnectionInfo connection in e.NewItems)
                {
                    var network = MasterNetwork(connection);
                    network?.MasterNode.CommunicationModuleBaseList
                        .FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId))?.FieldBus.EtherNetIp.DataExchangeBehavior
                        .AddDataExchangeTable(connection.BusId, connection.BuildingBlock.PortId.Value);
                }
            }
        }

        /// <summary>
        /// The EtherNet/IP network whose master the connection starts on, unless it is online (then the
        /// tables stay as the controller has them).
        /// </summary>
        private Network_EtherNetIP MasterNetwork(ConnectionInfo connection)
        {
            var networkId = _station.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);
            var network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Id == networkId);
            if (network == null || network.IsOnlineMode || network.MasterNode.Id != connection.BuildingBlock.NodeId)
                return null;
            return network;
        }
    }
}
