using System.Collections.Generic;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// A channel to a device: frames go out whole and come back whole.
    /// </summary>
    public interface IConnector
    {
        bool IsConnected();

        void Open();

        void Close();

        void Send(byte[] frame);

        /// <summary>
        /// The next reply frame; an empty array when none came in time.
        /// </summary>
        byte[] Receive();

        /// <summary>
        /// Every reply that came in time (to a broadcast), with the address of its sender.
        /// </summary>
        List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll();
    }
}
