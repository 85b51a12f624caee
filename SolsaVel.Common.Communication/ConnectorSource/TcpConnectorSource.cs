using SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// A node reached straight over TCP at an address and port (Modbus TCP, 502 by default),
    /// through the computer's network adapter of the given name.
    /// </summary>
    public class TcpConnectorSource : ConnectorSource
    {
        public TcpConnectorSource()
        {
        }

        public TcpConnectorSource(string ipAddress)
        {
            IpAddressString = ipAddress;
        }

        public string IpAddressString { get; set; } = string.Empty;

        public int Port { get; set; } = 502;

        public string NetworkAdapterName { get; set; }

        public override ConnectorSource Clone()
        {
            return (TcpConnectorSource)MemberwiseClone();
        }

        public override IConnector CreateConnector()
        {
            // Frames go out and come back behind the Modbus TCP header, as the node reads them.
            return ModbusMaster.GetModbusTCP((short)SlaveID, IpAddressString, Port, TimeoutMs, RetryCount);
        }

        public IConnector GenerateConnector() => CreateConnector();
    }

    /// <summary>
    /// Modbus TCP frames (MBAP header) over a TCP stream; a reply that does not come in time
    /// reads as an empty frame.
    /// </summary>
    public class TcpConnector : IConnector
    {
        private readonly TcpClientConnector _transport;

        public TcpConnector(TcpClientConnector transport)
        {
            _transport = transport;
        }

        public bool IsConnected() => _transport.IsConnected();

        public void Open() => _transport.Open();

        public void Close() => _transport.Close();

        public void Send(byte[] frame) => _transport.Write(frame);

        public byte[] Receive()
        {
            try
            {
                return _transport.ReadFrame();
            }
            catch (System.IO.IOException)
            {
                return new byte[0];
            }
        }

        public System.Collections.Generic.List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll()
        {
            var frame = Receive();
            var list = new System.Collections.Generic.List<(string sourceAddress, byte[] PacketBytes)>();
            if (frame.Length > 0)
            {
                list.Add((_transport.IP, frame));
            }
            return list;
        }
    }
}
