using System;
using System.Collections.Generic;
using Obledex.Interface;

namespace Obledex.Communication.Protocol
{
    /// <summary>
    /// The drives' binary protocol: Modbus RTU frames (station, function, data, CRC-16 low byte
    /// first). Reads (0x03 and the drive's own 0x67) answer with a byte count; writes (0x06, 0x10)
    /// echo six bytes; an exception answer sets bit 7 of the function code.
    /// </summary>
    public class HctlProtocol : IProtocol
    {
        private readonly List<byte> received = new List<byte>();

        public int StationNumber { get; set; }

        /// <summary>How long, in milliseconds, the caller waits for an answer.</summary>
        public int Timeout { get; set; }

        /// <param name="owner">Unused by the frame format; callers pass null.</param>
        /// <param name="ascii">Modbus ASCII framing is not implemented; callers pass false.</param>
        /// <param name="broadcast">Broadcast frames get no answer; callers pass false.</param>
        public HctlProtocol(int stationNumber, object owner, bool ascii, bool broadcast, int timeout)
        {
            if (ascii)
                throw new NotSupportedException("Modbus ASCII framing");
            this.StationNumber = stationNumber;
            this.Timeout = timeout;
        }

        public static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) == 1 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        public void Encode(byte[] source, out byte[] destination)
        {
            destination = new byte[source.Length + 2];
            Array.Copy(source, destination, source.Length);
            ushort crc = Crc16(source, source.Length);
            destination[source.Length] = (byte)(crc & 0xFF);
            destination[source.Length + 1] = (byte)(crc >> 8);
            received.Clear();
        }

        public ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int start, out int resultLength)
        {
            resultBuffer = null;
            start = 0;
            resultLength = 0;
            for (int i = 0; i < length; i++)
                received.Add(buffer[i]);
            if (received.Count < 3)
                return received.Count == 0 ? ResultType.NoPacket : ResultType.WaitNextPacket;

            byte function = received[1];
            int frameLength;
            if ((function & 0x80) != 0)
                frameLength = 5;
            else if (function == 0x03 || function == 0x04 || function == 0x67)
                frameLength = 3 + received[2] + 2;
            else if (function == 0x06 || function == 0x10)
                frameLength = 8;
            else
            {
                received.Clear();
                return ResultType.NoPacket;
            }
            if (received.Count < frameLength)
                return ResultType.WaitNextPacket;

            byte[] frame = received.GetRange(0, frameLength).ToArray();
            received.Clear();
            ushort crc = Crc16(frame, frameLength - 2);
            if (frame[frameLength - 2] != (crc & 0xFF) || frame[frameLength - 1] != (crc >> 8))
                return ResultType.NoPacket;

            resultLength = frameLength - 2;
            resultBuffer = new byte[resultLength];
            Array.Copy(frame, resultBuffer, resultLength);
            return (function & 0x80) != 0 ? ResultType.Exception : ResultType.OK;
        }
    }
}
