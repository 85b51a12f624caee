using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// A UDP client bound to a local address and port (0: any free port) that broadcasts its
    /// frames to a remote port and takes every answer that comes within the receive timeout.
    /// </summary>
    public class BroadcastUdpClientConnector : IConnector
    {
        private UdpClient _client;

        public BroadcastUdpClientConnector(string localIp, int localPort, int remotePort)
        {
            LocalIP = localIp;
            LocalPort = localPort;
            RemotePort = remotePort;
        }

        public string LocalIP { get; }

        public int LocalPort { get; }

        public int RemotePort { get; }

        /// <summary>
        /// Where the frames go; the broadcast address unless a setting points it elsewhere.
        /// </summary>
        public IPAddress RemoteAddress { get; set; } = IPAddress.Broadcast;

        public int ReceiveTimeoutMs { get; set; } = 1000;

        public bool IsConnected() => _client != null;

        public void Open()
        {
            Close();
            _client = new UdpClient(new IPEndPoint(IPAddress.Parse(LocalIP), LocalPort)) { EnableBroadcast = true };
            _client.Client.ReceiveTimeout = ReceiveTimeoutMs;
        }

        public void Close()
        {
            _client?.Close();
            _client = null;
        }

        public void Send(byte[] frame)
        {
            _client.Send(frame, frame.Length, new IPEndPoint(RemoteAddress, RemotePort));
        }

        public byte[] Receive()
        {
            try
            {
                IPEndPoint source = null;
                return _client.Receive(ref source);
            }
            catch (SocketException)
            {
                return new byte[0];
            }
        }

        public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll()
        {
            var frames = new List<(string sourceAddress, byte[] PacketBytes)>();
            while (true)
            {
                try
                {
                    IPEndPoint source = null;
                    byte[] frame = _client.Receive(ref source);
                    frames.Add((source.Address.ToString(), frame));
                }
                catch (SocketException)
                {
                    return frames;
                }
            }
        }
    }
}
