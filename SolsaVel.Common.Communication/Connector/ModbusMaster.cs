using System;
using System.Collections.Generic;
using System.IO;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// Modbus master on a transport: a frame [slave id, function, data...] goes out behind a Modbus
    /// TCP header and comes back the same way; an unanswered frame is sent again TryResendCount
    /// times.
    /// </summary>
    public partial class ModbusMaster : IConnector
    {
        private ushort _transactionId;
        private byte[] _lastFrame;

        private ModbusMaster(short slaveId, ModbusTransport connector, int tryResendCount)
        {
            SlaveId = slaveId;
            Connector = connector;
            TryResendCount = tryResendCount;
        }

        public short SlaveId { get; }

        public ModbusTransport Connector { get; }

        public int TryResendCount { get; }

        public static ModbusMaster GetModbusTCP(short slaveId, string ip, int port, int readTimeout, int tryResendCount)
        {
            return new ModbusMaster(slaveId, new TcpClientConnector(ip, port, readTimeout), tryResendCount);
        }

        public static ModbusMaster GetModbusUDPBroadcast(short slaveId, string localIp, int port, int readTimeout, int tryResendCount)
        {
            return new ModbusMaster(slaveId, new UdpBroadcastConnector(localIp, port, readTimeout), tryResendCount);
        }

        public bool IsConnected()
        {
            return Connector.IsConnected();
        }

        public void Open()
        {
            Connector.Open();
        }

        public void Close()
        {
            Connector.Close();
        }

        public void Send(byte[] frame)
        {
            NotifyPacket(true, frame);
            _lastFrame = frame;
            _transactionId++;
            byte[] tcpFrame = new byte[6 + frame.Length];
            tcpFrame[0] = (byte)(_transactionId >> 8);
            tcpFrame[1] = (byte)_transactionId;
            tcpFrame[4] = (byte)(frame.Length >> 8);
            tcpFrame[5] = (byte)frame.Length;
            Array.Copy(frame, 0, tcpFrame, 6, frame.Length);
            Connector.Write(tcpFrame);
        }

        public byte[] Receive()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    byte[] frame = Connector.ReadFrame();
                    // A late answer to an earlier try is skipped.
                    if (frame.Length >= 6 && frame[0] == (byte)(_transactionId >> 8) && frame[1] == (byte)_transactionId)
                        return Body(frame);
                }
                catch (IOException)
                {
                    if (attempt >= TryResendCount || !IsConnected())
                        return new byte[0];
                    Send(_lastFrame);
                }
            }
        }

        public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll()
        {
            var replies = new List<(string sourceAddress, byte[] PacketBytes)>();
            foreach (var reply in Connector.ReadAllFrames())
            {
                if (reply.frame.Length >= 6)
                    replies.Add((reply.sourceAddress, Body(reply.frame)));
            }
            return replies;
        }

        private static byte[] Body(byte[] frame)
        {
            byte[] body = new byte[frame.Length - 6];
            Array.Copy(frame, 6, body, 0, body.Length);
            return body;
        }
    }
}
