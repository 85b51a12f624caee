using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// A link to a device through the communication manager on this computer (TCP port 8895): each
    /// frame goes out behind the manager's head (function 0000 "send to device", driver ID, the
    /// device's IPv4 address and port, high bytes first), and the manager's answer (0100 and the
    /// device's reply) comes back.
    /// </summary>
    public partial class COMMGR : IConnector
    {
        private const int ManagerPort = 8895;
        private readonly ushort _driverID;
        private readonly uint _ipAddressNumber;
        private readonly ushort _remotePort;
        private readonly int _receiveTimeoutMs;
        private TcpClient _client;
        private NetworkStream _stream;

        public COMMGR(ushort driverID, uint ipAddressNumber, ushort remotePort, int receiveTimeoutMs)
        {
            _driverID = driverID;
            _ipAddressNumber = ipAddressNumber;
            _remotePort = remotePort;
            _receiveTimeoutMs = receiveTimeoutMs;
        }

        /// <summary>A new, closed link to the same device through the manager.</summary>
        public COMMGR CloneCommunicationParameters() => new COMMGR(_driverID, _ipAddressNumber, _remotePort, _receiveTimeoutMs);

        public bool IsConnected => _client != null && _client.Connected;

        bool IConnector.IsConnected() => IsConnected;

        /// <summary>
        /// A manager that does not answer leaves the link closed.
        /// </summary>
        public void Open()
        {
            Close();
            try
            {
                _client = new TcpClient();
                _client.Connect(IPAddress.Loopback, ManagerPort);
                _stream = _client.GetStream();
                _stream.ReadTimeout = _receiveTimeoutMs;
            }
            catch (SocketException)
            {
                Close();
            }
        }

        private string _lastError = string.Empty;

        /// <summary>
        /// What went wrong in the last OpenMainForm; empty when it went well.
        /// </summary>
        public string GetLastError() => _lastError;

        /// <summary>
        /// Reaches the manager on this computer so that its window can be used; false, with the
        /// reason in GetLastError, when the manager does not answer.
        /// </summary>
        public bool OpenMainForm()
        {
            Open();
            bool answered = IsConnected;
            Close();
            _lastError = answered ? string.Empty : NotAnswering;
            return answered;
        }

        public void Close()
        {
            _stream?.Dispose();
            _client?.Close();
            _stream = null;
            _client = null;
        }

        private string NotAnswering => $"The communication manager does not answer on port {ManagerPort}.";

        /// <summary>
        /// Throws, with that reason, when Open reached no manager.
        /// </summary>
        public void Send(byte[] frame)
        {
            NotifyPacket(true, frame);
            if (_stream == null)
                throw new IOException(NotAnswering);
            byte[] packet = new byte[10 + frame.Length];
            packet[2] = (byte)(_driverID >> 8);
            packet[3] = (byte)_driverID;
            for (int i = 0; i < 4; i++)
                packet[4 + i] = (byte)(_ipAddressNumber >> (24 - 8 * i));
            packet[8] = (byte)(_remotePort >> 8);
            packet[9] = (byte)_remotePort;
            frame.CopyTo(packet, 10);
            _stream.Write(packet, 0, packet.Length);
        }

        /// <summary>
        /// The device's reply without the manager's head; empty when none came in time.
        /// </summary>
        public byte[] Receive()
        {
            byte[] buffer = new byte[4096];
            int length;
            try
            {
                length = _stream.Read(buffer, 0, buffer.Length);
            }
            catch (IOException)
            {
                return new byte[0];
            }
            if (length <= 2)
                return new byte[0];
            byte[] reply = new byte[length - 2];
            Array.Copy(buffer, 2, reply, 0, reply.Length);
            return reply;
        }

        public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll()
        {
            return new List<(string sourceAddress, byte[] PacketBytes)> { (new IPAddress(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)_ipAddressNumber))).ToString(), Receive()) };
        }
    }
}
