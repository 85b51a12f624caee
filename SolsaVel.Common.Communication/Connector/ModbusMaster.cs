using System;
using System.IO;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// Modbus master on a transport: a frame [slave id, function, data...] goes out in a Modbus TCP
    /// header and comes back the same way; an unanswered frame is sent again TryResendCount times.
    /// </summary>
    public class ModbusMaster : IConnector
    {
        private ushort _transactionId;
        private byte[] _lastFrame;

        private ModbusMaster(short slaveId, TcpClientConnector connector, int tryResendCount)
        {
            SlaveId = slaveId;
            Connector = connector;
            TryResendCount = tryResendCount;
        }

        public short SlaveId { get; }

        public TcpClientConnector Connector { get; }

        public int TryResendCount { get; }

        public static ModbusMaster GetModbusTCP(short slaveId, string ip, int port, int readTimeout, int tryResendCount)
        {
            return new ModbusMaster(slaveId, new TcpClientConnector(ip, port, readTimeout), tryResendCount);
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
                    byte[] header = Connector.Read(6);
                    byte[] frame = Connector.Read((header[4] << 8) | header[5]);
                    // A late answer to an earlier try is skipped.
                    if (header[0] == (byte)(_transactionId >> 8) && header[1] == (byte)_transactionId)
                        return frame;
                }
                catch (IOException)
                {
                    if (attempt >= TryResendCount || !IsConnected())
                        return new byte[0];
                    Send(_lastFrame);
                }
            }
        }
    }
}
