/*
 * IO mapping view of one slave: station address, device name, an observable list of entries,
 * editability and a reset to default. It also exposes an event that carries
 * PropertyChangedEventArgs.
 */
using System;
using SolsaVel.Common.Utility;


namespace PelreLin.DranoVel.Network.EtherCAT.IoMapping
{
    public interface IIoMapping
    {
        event EventHandler<System.ComponentModel.PropertyChangedEventArgs> EveryIoMappingInfoPropertyChanged;

        string StationAddress { get; }
        string DeviceName { get; }

        ObservableCollectionEx<IoMappingInfo> IoMappings { get; }

        bool IsEditable { get; }

        void ResetToDefault();
    }
}
