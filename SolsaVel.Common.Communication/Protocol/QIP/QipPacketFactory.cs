using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PelreLin.DranoVel.Communication.Protocol;

namespace SolsaVel.Common.Communication.Protocol.QIP
{
    /// <summary>
    /// The parts of the last reply that Unpack accepted.
    /// </summary>
    public class QipResponseBlock
    {
        public byte SlaveId { get; set; }

        public byte FunctionCode { get; set; }

        public byte CommandCode { get; set; }

        /// <summary>
        /// 0x2B: the objects (id, length, value ...); 0x47 07: the forwarded reply frame; other 0x47
        /// commands: the data after the length field.
        /// </summary>
        public byte[] Data { get; set; } = new byte[0];

        /// <summary>
        /// 0x2B: the number of objects in Data.
        /// </summary>
        public byte ObjectCount { get; set; }

        /// <summary>
        /// The first word of Data, high byte first (the result code of the write commands).
        /// </summary>
        public ushort OperationResult { get; set; }
    }

    /// <summary>
    /// Builds and reads QIP frames: the Modbus device identification request (function 0x2B, MEI
    /// 0x0E) and the QIP commands (function 0x47, type 0x01, command code, fields), each behind the
    /// station number.
    /// </summary>
    public class QipPacketFactory
    {
        private const byte MeiFunction = 0x2B;
        private const byte MeiType = 0x0E;
        private const byte QipFunction = 0x47;
        private const byte SecondProtocolPart = 0x01;
        private const byte ForwardCommand = 0x07;

        private byte _slaveId;
        private byte _functionCode;
        private byte _commandCode;
        private byte[] _fields = new byte[0];
        // Commands whose first field is the byte count of what follows it.
        private bool _withLength;
        private string _lastError = string.Empty;

        public QipResponseBlock ResponseBlock { get; private set; } = new QipResponseBlock();

        public void SetSlaveID(int slaveId)
        {
            _slaveId = (byte)slaveId;
        }

        /// <summary>
        /// Read device identification: deviceIdCode 1-4 (basic, regular, extended, one object).
        /// </summary>
        public void Set2BFuncParams(int deviceIdCode, int objectId)
        {
            Set(MeiFunction, 0, false, MeiType, (byte)deviceIdCode, (byte)objectId);
        }

        /// <summary>
        /// Forward the data given to Pack through the module and port to the address.
        /// </summary>
        public void Set470107FuncParams(int forwardTimeout, int moduleLocation, int portNumber, int forwardType, byte[] forwardAddress)
        {
            var fields = new List<byte> { Hi(forwardTimeout), Lo(forwardTimeout), Hi(moduleLocation), Lo(moduleLocation), (byte)portNumber, (byte)forwardType };
            fields.AddRange(forwardAddress);
            Set(QipFunction, ForwardCommand, true, fields.ToArray());
        }

        /// <summary>
        /// Read the device status table.
        /// </summary>
        public void Set470114FuncParams(int startAddress, int readCount)
        {
            Set(QipFunction, 0x14, false, Hi(startAddress), Lo(startAddress), Hi(readCount), Lo(readCount));
        }

        /// <summary>
        /// Write one word of the device status table.
        /// </summary>
        public void Set470115FuncParams(int startAddress, int status)
        {
            Set(QipFunction, 0x15, false, 0, 0, Hi(startAddress), Lo(startAddress), Hi(status), Lo(status), 0, 0, 0, 0);
        }

        /// <summary>
        /// Write the parameter file: the byte count of the data given to Pack, the file address 0.
        /// </summary>
        public void Set470117FuncParams(int byteCount)
        {
            int count = byteCount + 4;
            Set(QipFunction, 0x17, false, Hi(count), Lo(count), 0, 0, 0, 0);
        }

        /// <summary>
        /// Check the device compatibility with the words given to Pack.
        /// </summary>
        public void Set470118FuncParams(int byteLength, int startAddress, int readCount)
        {
            Set(QipFunction, 0x18, false, Hi(byteLength), Lo(byteLength), Hi(startAddress), Lo(startAddress), Hi(readCount), Lo(readCount));
        }

        /// <summary>
        /// Download a block of the parameter file given to Pack.
        /// </summary>
        public void Set470119FuncParams(int byteLength, int startAddress, int readCount)
        {
            Set(QipFunction, 0x19, false, Hi(byteLength), Lo(byteLength), (byte)(startAddress >> 24), (byte)(startAddress >> 16), Hi(startAddress), Lo(startAddress), Hi(readCount), Lo(readCount));
        }

        /// <summary>
        /// Upload a block of the parameter file.
        /// </summary>
        public void Set47011AFuncParams(int byteLength, int startAddress, int readCount)
        {
            Set(QipFunction, 0x1A, false, Hi(byteLength), Lo(byteLength), (byte)(startAddress >> 24), (byte)(startAddress >> 16), Hi(startAddress), Lo(startAddress), Hi(readCount), Lo(readCount));
        }

        /// <summary>
        /// Read error log entries.
        /// </summary>
        public void Set47011BFuncParams(int logId, int logCount)
        {
            Set(QipFunction, 0x1B, false, Hi(logId), Lo(logId), Hi(logCount), Lo(logCount));
        }

        /// <summary>
        /// Read device information words.
        /// </summary>
        public void Set47011CFuncParams(int startAddress, int readCount)
        {
            Set(QipFunction, 0x1C, false, Hi(startAddress), Lo(startAddress), Hi(readCount), Lo(readCount));
        }

        /// <summary>
        /// Write the device information words given to Pack.
        /// </summary>
        public void Set47011DFuncParams(int startAddress, int writeCount)
        {
            Set(QipFunction, 0x1D, false, Hi(startAddress), Lo(startAddress), Hi(writeCount), Lo(writeCount));
        }

        /// <summary>
        /// The frame of the function set last with data after its fields; withSlaveId false leaves
        /// the station number out.
        /// </summary>
        public byte[] Pack(byte[] data = null, int length = 0, bool withSlaveId = true)
        {
            using (var ms = new MemoryStream())
            {
                if (withSlaveId)
                    ms.WriteByte(_slaveId);
                ms.WriteByte(_functionCode);
                if (_functionCode == QipFunction)
                {
                    ms.WriteByte(SecondProtocolPart);
                    ms.WriteByte(_commandCode);
                    if (_withLength)
                    {
                        int count = _fields.Length + length;
                        ms.WriteByte(Hi(count));
                        ms.WriteByte(Lo(count));
                    }
                }
                ms.Write(_fields, 0, _fields.Length);
                if (length > 0)
                    ms.Write(data, 0, length);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads a reply to the function set last. checkSlaveId false accepts any station number (a
        /// forwarded reply comes from the station behind the port).
        /// </summary>
        public bool Unpack(byte[] packet, bool checkSlaveId = true)
        {
            ResponseBlock = new QipResponseBlock();
            if (packet == null || packet.Length < 3)
                return Fail("No reply or the reply is too short");
            if (checkSlaveId && packet[0] != _slaveId)
                return Fail(string.Format("Reply from station {0}, expected {1}", packet[0], _slaveId));
            if (packet[1] == (byte)(_functionCode | 0x80))
                return Fail(string.Format("Exception code 0x{0:X2} for function 0x{1:X2}", packet[2], _functionCode));
            if (packet[1] != _functionCode)
                return Fail(string.Format("Reply to function 0x{0:X2}, expected 0x{1:X2}", packet[1], _functionCode));

            ResponseBlock.SlaveId = packet[0];
            ResponseBlock.FunctionCode = packet[1];
            if (_functionCode == MeiFunction)
            {
                // MEI type, read code, conformity level, more follows, next object id, object count.
                if (packet.Length < 8 || packet[2] != MeiType)
                    return Fail("Malformed identification reply");
                ResponseBlock.ObjectCount = packet[7];
                ResponseBlock.Data = Slice(packet, 8, packet.Length - 8);
            }
            else
            {
                if (packet.Length < 6 || packet[2] != SecondProtocolPart || packet[3] != _commandCode)
                    return Fail(string.Format("Reply to another command than 0x{0:X2}", _commandCode));
                ResponseBlock.CommandCode = packet[3];
                int length = (packet[4] << 8) | packet[5];
                if (packet.Length < 6 + length)
                    return Fail("The reply holds fewer bytes than its length");
                byte[] data = Slice(packet, 6, length);
                if (_commandCode == ForwardCommand)
                {
                    // Module address (2), port, forward type and the address, whose length follows
                    // from the type; the rest is the forwarded reply.
                    if (data.Length < 4)
                        return Fail("Malformed forward reply");
                    int addressLength = ForwardAddressLength(data[3]);
                    if (data.Length < 4 + addressLength)
                        return Fail("Malformed forward reply");
                    data = Slice(data, 4 + addressLength, data.Length - 4 - addressLength);
                }
                ResponseBlock.Data = data;
            }
            if (ResponseBlock.Data.Length >= 2)
                ResponseBlock.OperationResult = (ushort)((ResponseBlock.Data[0] << 8) | ResponseBlock.Data[1]);
            _lastError = string.Empty;
            return true;
        }

        /// <summary>
        /// Reads objectCount objects (id, length, value) into result by their decimal id: ids below
        /// 0x80 as text (6 as UTF-16), the others decrypted, without their last two bytes.
        /// </summary>
        public void HandleObjectData(int objectCount, byte[] data, ref Dictionary<string, string> result)
        {
            if (result == null)
                result = new Dictionary<string, string>();
            int index = 0;
            for (int i = 0; i < objectCount && index + 2 <= data.Length; i++)
            {
                byte id = data[index];
                int length = data[index + 1];
                index += 2;
                if (index + length > data.Length)
                    break;
                byte[] value = Slice(data, index, length);
                index += length;
                if (id < 0x80)
                    result[id.ToString()] = id == 6 ? Encoding.Unicode.GetString(value) : Encoding.ASCII.GetString(value);
                else if (length == 0)
                    result[id.ToString()] = string.Empty;
                else if (QipKey.Decrypt(value, value.Length))
                    result[id.ToString()] = Encoding.ASCII.GetString(value, 0, Math.Max(0, value.Length - 2));
                else
                    result[id.ToString()] = "Fail {" + Encoding.ASCII.GetString(value, 0, Math.Max(0, value.Length - 2)) + "}";
            }
        }

        public string GetLastError()
        {
            return _lastError;
        }

        private void Set(byte functionCode, byte commandCode, bool withLength, params byte[] fields)
        {
            _functionCode = functionCode;
            _commandCode = commandCode;
            _withLength = withLength;
            _fields = fields;
        }

        private static int ForwardAddressLength(byte forwardType)
        {
            switch (forwardType)
            {
                case 0x00: // serial
                case 0x05: // internal
                    return 1;
                case 0x01: // TCP
                case 0x02: // UDP
                    return 5;
                case 0x03: // MAC
                    return 7;
                default:   // CANopen and others
                    return 0;
            }
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            byte[] result = new byte[Math.Max(0, count)];
            Array.Copy(source, offset, result, 0, result.Length);
            return result;
        }

        private static byte Hi(int value)
        {
            return (byte)(value >> 8);
        }

        private static byte Lo(int value)
        {
            return (byte)value;
        }

        private bool Fail(string message)
        {
            _lastError = message;
            return false;
        }
    }
}
