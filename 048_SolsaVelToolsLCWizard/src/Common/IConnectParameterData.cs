namespace SolsaVel.Tools.LCWizard.Common
{
    /// <summary>
    /// Provides properties for the communication connection with a device
    /// </summary>
    internal interface IConnectParameterData
    {
        /// <summary>
        /// Gets the network number of self node (PC)
        /// </summary>
        int Bid { get; }

        /// <summary>
        /// Gets the unit number of self node (PC)
        /// </summary>
        int Sid { get; }

        /// <summary>
        /// Gets the port number of self node (PC)
        /// </summary>
        ushort Port { get; }

        /// <summary>
        /// Gets the slave ID of device (LC module)
        /// </summary>
        short SlaveId { get; }
    }
}
