using System;
using System.IO;
using System.Net.Sockets;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// A TCP stream to IP:Port; reads wait at most ReadTimeout milliseconds.
    /// </summary>
    public class TcpClientConnector
    {
        private TcpClient _client;
        private NetworkStream _stream;

        public TcpClientConnector(string ip, int port, int readTimeout)
        {
            IP = ip;
            Port = port;
            ReadTimeout = readTimeout;
        }

        public string IP { get; }

        public int Port { get; }

        public int ReadTimeout { get; }

        public bool IsConnected()
        {
            return _client != null && _client.Connected;
        }

        public void Open()
        {
            Close();
            _client = new TcpClient();
            _client.Connect(IP, Port);
            _stream = _client.GetStream();
            _stream.ReadTimeout = ReadTimeout;
        }

        public void Close()
        {
            _stream?.Dispose();
            _client?.Close();
            _stream = null;
            _client = null;
        }

        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Exactly count bytes; IOException when the time runs out or the peer closes.
        /// </summary>
        public byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new IOException("Connection closed");
                read += n;
            }
            return buffer;
        }
    }
}
