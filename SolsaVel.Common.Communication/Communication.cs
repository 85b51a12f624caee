using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.Modbus;

namespace SolsaVel.Common.Communication
{
    /// <summary>
    /// One device link: the connector carries the frames that the packet factories build and read.
    /// </summary>
    public class Communication
    {
        private readonly IConnector _connector;

        public Communication(IConnector connector)
        {
            _connector = connector;
        }

        public ModbusPacketFactory ModbusPacketFactory { get; } = new ModbusPacketFactory();

        public IConnector GetConnector()
        {
            return _connector;
        }

        public bool IsConnected()
        {
            return _connector.IsConnected();
        }

        public void Open()
        {
            _connector.Open();
        }

        public void Close()
        {
            _connector.Close();
        }

        public void Send(byte[] packet)
        {
            _connector.Send(packet);
        }

        /// <summary>
        /// The reply to the packet; empty when none came.
        /// </summary>
        public byte[] SendAndReceive(byte[] packet)
        {
            _connector.Send(packet);
            return _connector.Receive();
        }
    }
}
