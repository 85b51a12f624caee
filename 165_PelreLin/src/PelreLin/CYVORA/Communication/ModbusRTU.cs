using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.CYVORA.Communication
{
    /// <summary>
    /// Modbus RTU framing: the packet goes out as raw bytes followed by its CRC-16 (polynomial
    /// 0xA001, start 0xFFFF, low byte first). By default the CRC is the last two bytes of a reply
    /// and covers everything before it; CalcCheckSumStartIndex and CheckSumOffset move that range.
    /// </summary>
    public class ModbusRTU : ICommIO
    {
        private const int CrcLength = 2;

        public ModbusRTU(ISerialPort port)
        {
            this.port = port;
        }

        public ISerialPort port { get; set; }

        public byte[] SendHeader { get; set; }
        public byte[] SendTail { get; set; }
        public int CalcCheckSumStartIndex { get; set; } = 0;
        public int CheckSumOffset { get; set; } = -CrcLength;

        /// <summary>
        /// True when the two bytes after data[startIndex .. length) hold the CRC of that range.
        /// </summary>
        public static bool CheckCRC(byte[] data, int length, int startIndex)
        {
            if (data == null || length < startIndex + CrcLength || length > data.Length)
            {
                return false;
            }

            ushort crc = CalcCRC(data, startIndex, length - CrcLength);
            return data[length - 2] == (byte)(crc & 0xFF) && data[length - 1] == (byte)(crc >> 8);
        }

        private static ushort CalcCRC(byte[] data, int startIndex, int endIndex)
        {
            ushort crc = 0xFFFF;
            for (int i = startIndex; i < endIndex; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x0001) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        public byte[] EncodeCheckSum(byte[] packet)
        {
            ushort crc = CalcCRC(packet, 0, packet.Length);
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }

        public byte[] DecodeCheckSum(byte[] packet)
        {
            ushort crc = CalcCRC(packet, CalcCheckSumStartIndex, packet.Length + CheckSumOffset);
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }

        public bool CompareCheckSum(byte[] packet, byte[] calcedChk)
        {
            int position = packet.Length + CheckSumOffset;
            return packet[position] == calcedChk[0] && packet[position + 1] == calcedChk[1];
        }

        public bool CheckChk(byte[] packet)
        {
            if (packet.Length + CheckSumOffset < CalcCheckSumStartIndex)
            {
                return false;
            }
            return CompareCheckSum(packet, DecodeCheckSum(packet));
        }

        public void Close()
        {
            port.Close();
        }

        public byte[] Send(byte[] data)
        {
            return Send(data.ToList());
        }

        /// <summary>
        /// Sends header, payload and tail followed by the CRC of all three.
        /// </summary>
        public byte[] Send(List<byte> data)
        {
            List<byte> sentData = data.ToList();
            if (SendHeader != null)
            {
                sentData.InsertRange(0, SendHeader);
            }
            if (SendTail != null)
            {
                sentData.AddRange(SendTail);
            }
            sentData.AddRange(EncodeCheckSum(sentData.ToArray()));

            byte[] sendByteArray = sentData.ToArray();
            port.Send(sendByteArray);
            return sendByteArray;
        }

        public (Status status, byte[] readBuf) Recv(int readSize)
        {
            (Status portRecvStatus, byte[] rawData) = port.Recv(readSize, 0);
            if (portRecvStatus == Status.Pass || portRecvStatus == Status.Timeout)
            {
                return (portRecvStatus, rawData);
            }
            return (Status.NA, rawData);
        }

        /// <summary>
        /// A received reply with a matching CRC passes with its bytes; a wrong CRC gives
        /// CRC_Error; anything else NA with an empty array.
        /// </summary>
        public (Status status, byte[] serviceData) RawToServiceData(Status status, byte[] rawData)
        {
            if ((status == Status.Pass || status == Status.Timeout) && rawData != null && rawData.Length > 0)
            {
                return CheckChk(rawData) ? (Status.Pass, rawData) : (Status.CRC_Error, rawData);
            }
            return (Status.NA, new byte[0]);
        }

        public virtual Status SendAndRecv(byte[] sendData, out byte[] sentData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            sentData = Send(sendData);
            Utils.Sleep(delayAfterSend);

            Status status;
            (status, readBuf) = Recv(readSize);
            return status;
        }

        public virtual Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            return SendAndRecv(sendData, out byte[] sentData, readSize, out readBuf, delayAfterSend, readPollingDelay);
        }

        public virtual Status SendAndRecv(byte[] sendData, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            return SendAndRecv(sendData, out byte[] sentData, port.BytesToRead, out readBuf, delayAfterSend, readPollingDelay);
        }
    }
}
