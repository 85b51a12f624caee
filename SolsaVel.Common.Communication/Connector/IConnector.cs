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
    }
}
