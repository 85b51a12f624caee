using System;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    /// <summary>
    /// Raised when the EtherCAT tags of the network change.
    /// </summary>
    internal interface IECatTagEvent
    {
        event Action<EcatTagInfoEventArgs> OnEcatTagsChanged;
    }

    /// <summary>
    /// Raised when the addresses the program uses change; silent while StopInvoking is set (a project is loading).
    /// </summary>
    internal interface IEcatProgrammingChangedEvent
    {
        bool StopInvoking { get; set; }

        event EventHandler DevicesAddressingChanged;

        event EventHandler ArAddressesChanged;
    }
}
