/*
 * Presents a device's I/O mapping rows with station address, name, editability and reset, and
 * raises one event when a property of any row changes.
 */
using SolsaVel.Common.Utility;
using System;
using System.ComponentModel;

namespace SolsaVel.Network.EtherCAT.IoMapping
{
    public interface IIoMapping
    {
        event EventHandler<PropertyChangedEventArgs> EveryIoMappingInfoPropertyChanged;

        string StationAddress { get; }

        string DeviceName { get; }

        /// <summary>
        /// ObservableCollection顯示使用者輸入的PDO
        /// </summary>
        ObservableCollectionEx<IoMappingInfo> IoMappings { get; }

        bool IsEditable { get; }

        void ResetToDefault();
    }
}
