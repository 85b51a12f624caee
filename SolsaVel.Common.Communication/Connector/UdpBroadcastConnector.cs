using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// Sends from the local address to every device on the port by broadcast and takes the answers
    /// that come within ReadTimeout milliseconds.
    /// </summary>
    public class UdpBroadcastConnector : ModbusTransport
    {
        private UdpClient _client;

        public UdpBroadcastConnector(string localIp, int port, int readTimeout)
        {
            LocalIP = localIp;
            Port = port;
            ReadTimeout = readTimeout;
        }

        public string LocalIP { get; }

        public int Port { get; }

        public int ReadTimeout { get; }

        public override bool IsConnected()
        {
            return _client != null;
        }

        public override void Open()
        {
            Close();
            _client = new UdpClient(new IPEndPoint(IPAddress.Parse(LocalIP), 0)) { EnableBroadcast = true };
            _client.Client.ReceiveTimeout = ReadTimeout;
        }

        public override void Close()
        {
            _client?.Close();
            _client = null;
        }

        public override void Write(byte[] frame)
        {
            _client.Send(frame, frame.Length, new IPEndPoint(IPAddress.Broadcast, Port));
        }

        public override byte[] ReadFrame()
        {
            try
            {
                IPEndPoint source = null;
                return _client.Receive(ref source);
            }
            catch (SocketException ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        public override List<(string sourceAddress, byte[] frame)> ReadAllFrames()
        {
            var frames = new List<(string sourceAddress, byte[] frame)>();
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
