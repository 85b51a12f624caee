using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Protocol
{
    /// <summary>
    /// Base of the Modbus framings. A request is the station number followed by the PDU, as the
    /// protocol libraries build it; Encode puts it into the frame of the line and Decode takes the
    /// station number and PDU of a reply out of the bytes received so far.
    /// </summary>
    public abstract class ModbusProtocolBase : IProtocol
    {
        protected byte[] decodeBuffer;
        protected int startIndex;
        protected int totalLength;

        public abstract string Type { get; }

        public int StationNumber { get; set; }

        public abstract int Encode(byte[] source, int sendLength, out byte[] destination);

        public abstract ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode);

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Modbus TCP: each frame carries the MBAP header (transaction id, protocol id 0, length) in
    /// front of the unit id and the PDU.
    /// </summary>
    public class ModbusTCP : ModbusProtocolBase
    {
        private ushort transactionId;

        public ModbusTCP(int stationNumber = 1)
        {
            StationNumber = stationNumber;
            decodeBuffer = new byte[260];
        }

        public override string Type => ProtocolType.Modbus_TCP.ToString();

        public override int Encode(byte[] source, int sendLength, out byte[] destination)
        {
            transactionId++;
            destination = new byte[6 + sendLength];
            destination[0] = (byte)(transactionId >> 8);
            destination[1] = (byte)transactionId;
            destination[4] = (byte)(sendLength >> 8);
            destination[5] = (byte)sendLength;
            System.Array.Copy(source, 0, destination, 6, sendLength);
            return destination.Length;
        }

        public override ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            resultBuffer = null;
            resultLength = 0;
            exceptionCode = 0;
            if (startIndex + length > decodeBuffer.Length)
            {
                startIndex = 0;
                return ResultType.ErrorData;
            }
            System.Array.Copy(buffer, 0, decodeBuffer, startIndex, length);
            startIndex += length;
            if (startIndex < 8 || startIndex < 6 + ((decodeBuffer[4] << 8) | decodeBuffer[5]))
            {
                return ResultType.IncompleteData;
            }

            resultLength = (decodeBuffer[4] << 8) | decodeBuffer[5];
            resultBuffer = new byte[resultLength];
            System.Array.Copy(decodeBuffer, 6, resultBuffer, 0, resultLength);
            startIndex = 0;
            if ((resultBuffer[1] & 0x80) != 0)
            {
                exceptionCode = resultLength > 2 ? resultBuffer[2] : 0;
                return ResultType.ExceptionData;
            }
            return ResultType.CompleteData;
        }
    }

    /// <summary>
    /// Modbus RTU: the station number and PDU followed by the CRC-16 (low byte first). A reply is
    /// complete when its CRC checks.
    /// </summary>
    public class ModbusRTU : ModbusProtocolBase
    {
        public ModbusRTU(int stationNumber = 1)
        {
            StationNumber = stationNumber;
            decodeBuffer = new byte[256];
        }

        /// <summary>
        /// A framing whose requests built here carry the CRC-16 when withCheckSum is true (a frame
        /// that is forwarded whole to a serial line, e.g. through a drive's communication card).
        /// </summary>
        public ModbusRTU(int stationNumber, bool withCheckSum) : this(stationNumber)
        {
            WithCheckSum = withCheckSum;
        }

        public bool WithCheckSum { get; }

        /// <summary>
        /// The read device identification request (0x2B / 0x0E) of this station, with the CRC-16
        /// when WithCheckSum; returns its length.
        /// </summary>
        public int ReadDeviceIdentifyRequest(QipLib.DeviceIdCode deviceId, QipLib.ObjectIdCode objectId, out byte[] requestData)
        {
            int length = QipLib.ReadDeviceIdentifyRequest((byte)StationNumber, deviceId, objectId, out requestData);
            if (WithCheckSum)
            {
                length = Encode(requestData, length, out requestData);
            }
            return length;
        }

        /// <summary>
        /// Reads a read device identification reply of length bytes (station number first). With
        /// WithCheckSum the last two bytes are its CRC-16: validCheckSum tells whether it checks, and
        /// a reply whose CRC fails is not read.
        /// </summary>
        public bool TryDeviceIdentifyResponse(byte[] response, int length, ref Dictionary<string, string> deviceResult, out bool done,
                        out bool validCheckSum, out int nextObjId, out byte exceptionCode)
        {
            done = false;
            nextObjId = 0;
            exceptionCode = 0;
            validCheckSum = false;
            if (response == null || length > response.Length)
            {
                return false;
            }
            if (WithCheckSum)
            {
                if (length < 4)
                {
                    return false;
                }
                length -= 2;
                validCheckSum = Crc16(response, length) == (response[length] | (response[length + 1] << 8));
                if (!validCheckSum)
                {
                    return false;
                }
            }
            else
            {
                validCheckSum = true;
            }
            var frame = new byte[length];
            System.Array.Copy(response, frame, length);
            return QipLib.TryDeviceIdentifyResponse(frame, out _, ref deviceResult, out _, out done, out nextObjId, out exceptionCode);
        }

        public override string Type => ProtocolType.Modbus_RTU.ToString();

        public override int Encode(byte[] source, int sendLength, out byte[] destination)
        {
            destination = new byte[sendLength + 2];
            System.Array.Copy(source, destination, sendLength);
            ushort crc = Crc16(source, sendLength);
            destination[sendLength] = (byte)crc;
            destination[sendLength + 1] = (byte)(crc >> 8);
            return destination.Length;
        }

        public override ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            resultBuffer = null;
            resultLength = 0;
            exceptionCode = 0;
            if (startIndex + length > decodeBuffer.Length)
            {
                startIndex = 0;
                return ResultType.ErrorData;
            }
            System.Array.Copy(buffer, 0, decodeBuffer, startIndex, length);
            startIndex += length;
            if (startIndex < 5 || Crc16(decodeBuffer, startIndex - 2) != (decodeBuffer[startIndex - 2] | (decodeBuffer[startIndex - 1] << 8)))
            {
                return ResultType.IncompleteData;
            }
            resultLength = startIndex - 2;
            resultBuffer = new byte[resultLength];
            System.Array.Copy(decodeBuffer, resultBuffer, resultLength);
            startIndex = 0;
            if ((resultBuffer[1] & 0x80) != 0)
            {
                exceptionCode = resultBuffer[2];
                return ResultType.ExceptionData;
            }
            return ResultType.CompleteData;
        }

        internal static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }

    /// <summary>
    /// Modbus ASCII: ':' then the station number, PDU and LRC as hexadecimal text, then CR LF.
    /// </summary>
    public class ModbusASCII : ModbusProtocolBase
    {
        private readonly System.Text.StringBuilder received = new System.Text.StringBuilder();

        public ModbusASCII(int stationNumber = 1)
        {
            StationNumber = stationNumber;
        }

        public override string Type => ProtocolType.Modbus_ASCII.ToString();

        public override int Encode(byte[] source, int sendLength, out byte[] destination)
        {
            byte lrc = 0;
            var text = new System.Text.StringBuilder(":");
            for (int i = 0; i < sendLength; i++)
            {
                lrc += source[i];
                text.Append(source[i].ToString("X2"));
            }
            text.Append(((byte)-lrc).ToString("X2")).Append("\r\n");
            destination = System.Text.Encoding.ASCII.GetBytes(text.ToString());
            return destination.Length;
        }

        public override ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            resultBuffer = null;
            resultLength = 0;
            exceptionCode = 0;
            received.Append(System.Text.Encoding.ASCII.GetString(buffer, 0, length));
            var text = received.ToString();
            int start = text.IndexOf(':');
            int end = text.IndexOf("\r\n", System.StringComparison.Ordinal);
            if (start < 0 || end < start)
            {
                return ResultType.IncompleteData;
            }
            received.Clear();
            var hex = text.Substring(start + 1, end - start - 1);
            var frame = new byte[hex.Length / 2];
            byte lrc = 0;
            for (int i = 0; i < frame.Length; i++)
            {
                frame[i] = System.Convert.ToByte(hex.Substring(i * 2, 2), 16);
                lrc += frame[i];
            }
            if (frame.Length < 3 || lrc != 0)
            {
                return ResultType.ErrorData;
            }
            resultLength = frame.Length - 1;
            resultBuffer = new byte[resultLength];
            System.Array.Copy(frame, resultBuffer, resultLength);
            if ((resultBuffer[1] & 0x80) != 0)
            {
                exceptionCode = resultBuffer[2];
                return ResultType.ExceptionData;
            }
            return ResultType.CompleteData;
        }
    }
}
