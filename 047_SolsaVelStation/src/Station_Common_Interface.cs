using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.Structure;

namespace SolsaVel.Station
{
    /// <summary>
    /// Lets a station raise notices when a network is added or removed.
    /// </summary>
    public interface IStationNotify
    {
        MyEventHandler<AddedNetworkEventArgs> AddedNetworkNotify { get; set; }
        MyEventHandler<RemovedNetworkEventArgs> RemovedNetworkNotify { get; set; }
    }

    public interface IPurchasingList
    {
        List<PurchasingItem> GetPurchasingList();
    }
}

namespace SolsaVel.Station.Core
{
    /// <summary>
    /// A station as its field-network trees see it: its id and the networks it holds.
    /// </summary>
    public interface INetworkStation
    {
        Guid Id { get; }
        ObservableCollectionEx<NetworkBase> Networks { get; }
    }

    /// <summary>
    /// A station known by its unique id.
    /// </summary>
    public interface IStationUnique
    {
        Guid Id { get; }
    }
}
