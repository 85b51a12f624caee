using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// A TCP stream to IP:Port; reads wait at most ReadTimeout milliseconds.
    /// </summary>
    public class TcpClientConnector : ModbusTransport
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

        public override bool IsConnected()
        {
            return _client != null && _client.Connected;
        }

        public override void Open()
        {
            Close();
            _client = new TcpClient();
            _client.Connect(IP, Port);
            _stream = _client.GetStream();
            _stream.ReadTimeout = ReadTimeout;
        }

        public override void Close()
        {
            _stream?.Dispose();
            _client?.Close();
            _stream = null;
            _client = null;
        }

        public override void Write(byte[] frame)
        {
            _stream.Write(frame, 0, frame.Length);
        }

        public override byte[] ReadFrame()
        {
            byte[] header = Read(6);
            byte[] body = Read((header[4] << 8) | header[5]);
            byte[] frame = new byte[6 + body.Length];
            header.CopyTo(frame, 0);
            body.CopyTo(frame, 6);
            return frame;
        }

        public override List<(string sourceAddress, byte[] frame)> ReadAllFrames()
        {
            return new List<(string sourceAddress, byte[] frame)> { (IP, ReadFrame()) };
        }

        private byte[] Read(int count)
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
