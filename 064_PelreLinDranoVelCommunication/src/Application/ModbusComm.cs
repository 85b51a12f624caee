using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;

namespace PelreLin.DranoVel.Communication.Application
{
    /// <summary>
    /// A Modbus master on a connector: each request is framed by the protocol, sent, and the reply
    /// is awaited for at most ReceiveTimeout milliseconds.
    /// </summary>
    public class ModbusComm : IDisposable
    {
        private const byte ReadHoldingRegisters = 0x03;
        private const byte WriteSingleRegister = 0x06;
        private const byte ReportServerId = 0x11;
        private const byte ReadCoils = 0x01;
        private const byte WriteSingleCoil = 0x05;
        private const byte WriteMultipleRegisters = 0x10;
        private const byte WriteMultipleCoils = 0x0F;

        public ModbusComm(IConnectorBase connector, ModbusProtocolBase protocol)
        {
            Connector = connector;
            Protocol = protocol;
        }

        public IConnectorBase Connector { get; set; }

        public ModbusProtocolBase Protocol { get; set; }

        public int ReceiveTimeout { get; set; } = 1000;

        public bool IsConnected => Connector.IsConnected;

        public void Connect()
        {
            Connector.Open();
        }

        public void Disconnect()
        {
            Connector.Close();
        }

        public void Dispose()
        {
            Connector.Dispose();
        }

        /// <summary>
        /// Sends a request (station number and PDU) and gives the reply in the same form; returns
        /// the length of the reply, 0 when none came in time.
        /// </summary>
        public int SendAndReceive(byte[] sendAdu, int length, out byte[] receiveAdu)
        {
            receiveAdu = null;
            lock (Connector)
            {
                Connector.ClearBuffer();
                int frameLength = Protocol.Encode(sendAdu, length, out byte[] frame);
                Connector.Send(frame, frameLength);

                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < ReceiveTimeout)
                {
                    int received = Connector.Receive(out byte[] buffer, 0);
                    if (received == 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    var result = Protocol.Decode(buffer, received, out receiveAdu, out int resultLength, out int exceptionCode);
                    if (result == ResultType.CompleteData || result == ResultType.ExceptionData)
                    {
                        return resultLength;
                    }
                    if (result == ResultType.ErrorData)
                    {
                        return 0;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Reads one holding register.
        /// </summary>
        public bool TryGetWord(int address, out short value, out byte exceptionCode)
        {
            value = 0;
            var request = new byte[] { (byte)Protocol.StationNumber, ReadHoldingRegisters, (byte)(address >> 8), (byte)address, 0, 1 };
            if (!TryRequest(request, out byte[] reply, out exceptionCode) || reply.Length < 5)
            {
                return false;
            }
            value = (short)((reply[3] << 8) | reply[4]);
            return true;
        }

        /// <summary>
        /// Reads a double word (two holding registers, the low word first).
        /// </summary>
        public bool TryGetValue(int address, out int value, out byte exceptionCode)
        {
            value = 0;
            if (!TryGetByteArray(address, 4, out byte[] data, out exceptionCode, false) || data == null || data.Length < 4)
            {
                return false;
            }
            value = BitConverter.ToInt32(data, 0);
            return true;
        }

        private Thread monitorThread;
        private volatile bool monitoring;

        /// <summary>
        /// Feeds what the device sends unasked (a drive's scope stream) into the protocol's Decode
        /// until StopMonitor; with clearBuffer the bytes received before are dropped first.
        /// </summary>
        public void StartMonitor(bool clearBuffer)
        {
            StopMonitor();
            if (clearBuffer)
            {
                Connector.ClearBuffer();
            }
            monitoring = true;
            monitorThread = new Thread(() =>
            {
                while (monitoring)
                {
                    int received = Connector.Receive(out byte[] buffer, 0);
                    if (received == 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    Protocol.Decode(buffer, received, out _, out _, out _);
                }
            }) { IsBackground = true, Name = "ModbusComm monitor" };
            monitorThread.Start();
        }

        public void StopMonitor()
        {
            monitoring = false;
            if (monitorThread != null && monitorThread != Thread.CurrentThread)
            {
                monitorThread.Join(1000);
            }
            monitorThread = null;
        }

        /// <summary>
        /// Writes one holding register.
        /// </summary>
        public bool TrySetValue(int address, int value, out byte exceptionCode)
        {
            var request = new byte[] { (byte)Protocol.StationNumber, WriteSingleRegister, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value };
            return TryRequest(request, out _, out exceptionCode);
        }

        /// <summary>
        /// Writes the bytes to consecutive holding registers, two bytes a register: high byte
        /// first when isBigEndian, else the two bytes of each register are swapped first.
        /// </summary>
        public bool TrySetValue(int address, byte[] data, out byte exceptionCode, bool isBigEndian)
        {
            var bytes = (byte[])data.Clone();
            if (!isBigEndian)
            {
                SwapWordBytes(bytes);
            }
            int count = (bytes.Length + 1) / 2;
            var request = new List<byte> { (byte)Protocol.StationNumber, WriteMultipleRegisters, (byte)(address >> 8), (byte)address, (byte)(count >> 8), (byte)count, (byte)(count * 2) };
            request.AddRange(bytes);
            if (bytes.Length % 2 != 0)
            {
                request.Add(0);
            }
            return TryRequest(request.ToArray(), out _, out exceptionCode);
        }

        /// <summary>
        /// Reads length bytes from consecutive holding registers: high byte first when
        /// isBigEndian, else the two bytes of each register swapped.
        /// </summary>
        public bool TryGetByteArray(int address, int length, out byte[] data, out byte exceptionCode, bool isBigEndian)
        {
            return TryGetByteArray(address, (length + 1) / 2, length, out data, out exceptionCode, isBigEndian);
        }

        /// <summary>
        /// Reads count holding registers and gives the first length bytes of them, ordered as above.
        /// </summary>
        public bool TryGetByteArray(int address, int count, int length, out byte[] data, out byte exceptionCode, bool isBigEndian)
        {
            data = null;
            var request = new byte[] { (byte)Protocol.StationNumber, ReadHoldingRegisters, (byte)(address >> 8), (byte)address, (byte)(count >> 8), (byte)count };
            if (!TryRequest(request, out byte[] reply, out exceptionCode) || reply.Length < 3 + length)
            {
                return false;
            }
            data = new byte[length];
            Array.Copy(reply, 3, data, 0, length);
            if (!isBigEndian)
            {
                SwapWordBytes(data);
            }
            return true;
        }

        /// <summary>
        /// Writes the bytes as TrySetValue does, in pieces of at most maxByteLength bytes, each to
        /// the registers after the last; stops at the first piece that fails.
        /// </summary>
        public bool TrySetValueByMaxLen(int maxByteLength, int address, byte[] data, out byte exceptionCode, bool isBigEndian)
        {
            exceptionCode = 0;
            int pieceLength = maxByteLength & ~1;
            for (int offset = 0; offset < data.Length; offset += pieceLength)
            {
                var piece = new byte[Math.Min(pieceLength, data.Length - offset)];
                Array.Copy(data, offset, piece, 0, piece.Length);
                if (!TrySetValue(address + offset / 2, piece, out exceptionCode, isBigEndian))
                {
                    return false;
                }
            }
            return true;
        }

        private static void SwapWordBytes(byte[] bytes)
        {
            for (int i = 0; i + 1 < bytes.Length; i += 2)
            {
                byte high = bytes[i];
                bytes[i] = bytes[i + 1];
                bytes[i + 1] = high;
            }
        }

        /// <summary>
        /// Reads count coils; the reply's status bytes, eight coils a byte.
        /// </summary>
        public bool TryGetCoilStatus(int address, int count, out byte[] data, out byte exceptionCode)
        {
            data = null;
            var request = new byte[] { (byte)Protocol.StationNumber, ReadCoils, (byte)(address >> 8), (byte)address, (byte)(count >> 8), (byte)count };
            if (!TryRequest(request, out byte[] reply, out exceptionCode) || reply.Length < 3 || reply.Length < 3 + reply[2])
            {
                return false;
            }
            data = new byte[reply[2]];
            Array.Copy(reply, 3, data, 0, data.Length);
            return true;
        }

        /// <summary>
        /// Sets or clears one coil.
        /// </summary>
        public bool TrySetCoil(int address, bool value, out byte exceptionCode)
        {
            var request = new byte[] { (byte)Protocol.StationNumber, WriteSingleCoil, (byte)(address >> 8), (byte)address, (byte)(value ? 0xFF : 0x00), 0x00 };
            return TryRequest(request, out _, out exceptionCode);
        }

        /// <summary>
        /// Sets count coils from the bytes, eight coils a byte, the lowest bit first.
        /// </summary>
        public bool TrySetCoils(int address, byte[] data, int count, out byte exceptionCode)
        {
            int byteCount = (count + 7) / 8;
            var request = new List<byte> { (byte)Protocol.StationNumber, WriteMultipleCoils, (byte)(address >> 8), (byte)address, (byte)(count >> 8), (byte)count, (byte)byteCount };
            request.AddRange(data.Take(byteCount));
            return TryRequest(request.ToArray(), out _, out exceptionCode);
        }

        /// <summary>
        /// Reads one object, or from it the basic or regular set, of the device identification.
        /// </summary>
        public bool TryDeviceIdentify(DeviceIdCode deviceId, ObjectIdCode objectId, out Dictionary<string, string> result, out byte status)
        {
            result = new Dictionary<string, string>();
            int length = ReadDeviceIdentifyRequest((byte)Protocol.StationNumber, deviceId, objectId, out byte[] request);
            status = 0;
            if (SendAndReceive(request, length, out byte[] reply) == 0)
            {
                return false;
            }
            return TryDeviceIdentifyResponse(reply, out _, ref result, out _, out _, out _, out status);
        }

        /// <summary>
        /// The server id report (function 0x11): device id, vendor id, product class, product code
        /// and firmware version as words, and the run status.
        /// </summary>
        public bool TryReadDeviceId(out short deviceId, out short vendorId, out short productClass, out short productCode, out short firmwareVersion, out byte status)
        {
            deviceId = vendorId = productClass = productCode = firmwareVersion = 0;
            status = 0;
            var request = new byte[] { (byte)Protocol.StationNumber, ReportServerId };
            if (!TryRequest(request, out byte[] reply, out _) || reply.Length < 14)
            {
                return false;
            }
            deviceId = (short)((reply[3] << 8) | reply[4]);
            vendorId = (short)((reply[5] << 8) | reply[6]);
            productClass = (short)((reply[7] << 8) | reply[8]);
            productCode = (short)((reply[9] << 8) | reply[10]);
            firmwareVersion = (short)((reply[11] << 8) | reply[12]);
            status = reply[13];
            return true;
        }

        /// <summary>
        /// Reads number bytes of the device status area from address (QIP 0x14).
        /// </summary>
        public bool TryReadDeviceStatus(int address, int number, out byte[] result, out byte exceptionCode)
        {
            result = null;
            exceptionCode = 0;
            int length = ReadDeviceStatusRequest((byte)Protocol.StationNumber, address, number, out byte[] request);
            if (SendAndReceive(request, length, out byte[] reply) == 0)
            {
                return false;
            }
            return TryReadDeviceStatusResponse(reply, out _, out result, out _, out exceptionCode);
        }

        /// <summary>
        /// Writes data into the device parameter file from startAddress (QIP 0x17); the device
        /// answers how many bytes it wrote.
        /// </summary>
        public bool TryWriteDeviceParameterFile(int numberOfWrittenData, int startAddress, byte[] data, out int numberOfActualWrittenData, out byte exceptionCode)
        {
            numberOfActualWrittenData = 0;
            exceptionCode = 0;
            int length = WriteDeviceParameterFile((byte)Protocol.StationNumber, numberOfWrittenData, startAddress, data, out byte[] request);
            if (SendAndReceive(request, length, out byte[] reply) == 0)
            {
                return false;
            }
            return QipLib.TryWriteDeviceParameterFile(reply, out _, out numberOfActualWrittenData, out exceptionCode);
        }

        /// <summary>
        /// Sends the compatibility table from addressType (QIP 0x18); the device answers the check
        /// result.
        /// </summary>
        public bool TryCheckDeviceCompatibility(CheckDeviceCompatibilityAddressType addressType, ushort dataLength, byte[] data, out ushort checkResult, out byte exceptionCode)
        {
            checkResult = 0;
            exceptionCode = 0;
            int length = CheckDeviceCompatibility((byte)Protocol.StationNumber, (ushort)addressType, dataLength, data, out byte[] request);
            if (SendAndReceive(request, length, out byte[] reply) == 0)
            {
                return false;
            }
            return QipLib.TryCheckDeviceCompatibility(reply, out _, out checkResult, out exceptionCode);
        }

        /// <summary>
        /// Forwards forwardData through the module and port of this station to forwardAddress (QIP
        /// 0x47 07) and gives the forwarded reply.
        /// </summary>
        public bool TryForwardCommand(ushort forwardTimeoutMs, ushort moduleAddress, byte portNumber, ForwardType forwardType, byte[] forwardAddress, byte[] forwardData, out byte[] result, out byte exceptionCode)
        {
            result = null;
            exceptionCode = 0;
            int length = ForwardCommandRequest((byte)Protocol.StationNumber, forwardTimeoutMs, moduleAddress, portNumber, forwardType, forwardAddress, forwardData, out byte[] request);
            if (SendAndReceive(request, length, out byte[] reply) == 0)
            {
                return false;
            }
            return TryForwardCommandResponse(reply, out _, out _, out _, out _, out _, out result, out _, out exceptionCode);
        }

        /// <summary>
        /// Starts the EtherNet/IP scan of a port of the module (QIP port scan); scanTime is the
        /// scan time number the device gives back, which grows with the nodes it looks for. Used
        /// by the PLC device (123).
        /// </summary>
        public bool TryEthernetIPPortScan(ushort moduleAddress, byte portNumber, out ushort scanTime, out byte exceptionCode)
        {
            scanTime = 0;
            exceptionCode = 0;
            int length = PortScanRequest((byte)Protocol.StationNumber, moduleAddress, portNumber, PortScanProtocolType.EtherNetIP, out byte[] request);
            return SendAndReceive(request, length, out byte[] reply) != 0
                && TryPortScanResponse(reply, out _, out scanTime, out exceptionCode);
        }

        /// <summary>
        /// Reads the head of the port's scan table: the number of nodes found and the length of
        /// one node's entry, in words (table words 0 and 1).
        /// </summary>
        public bool TryReadPortScanTableLength(ushort moduleAddress, byte portNumber, out ushort itemCount, out ushort itemLength, out byte exceptionCode)
        {
            itemCount = itemLength = 0;
            if (!TryReadPortScanTable(moduleAddress, portNumber, (int)PortScanTableAddressType.ItemCount, 2, out byte[] data, out exceptionCode) || data.Length < 4)
            {
                return false;
            }
            itemCount = BitConverter.ToUInt16(data, 0);
            itemLength = BitConverter.ToUInt16(data, 2);
            return true;
        }

        /// <summary>
        /// Reads count node entries of itemLength words from the port's scan table, from entry
        /// startIndex on. An entry holds, word by word: the IP address (two words, first octet
        /// high), vendor code, product type, product code, major (high byte) and minor revision,
        /// and the product name in ASCII, two characters a word, ended by a zero.
        /// </summary>
        public bool TryEthernetIPReadPortScanTableData(ushort moduleAddress, byte portNumber, int startIndex, ushort count, ushort itemLength, out List<EipNode> nodes, out byte exceptionCode)
        {
            nodes = new List<EipNode>();
            exceptionCode = 0;
            for (int i = startIndex; i < startIndex + count; i++)
            {
                int address = (int)PortScanTableAddressType.FirstItemStartAddress + i * itemLength;
                if (!TryReadPortScanTable(moduleAddress, portNumber, address, itemLength, out byte[] d, out exceptionCode) || d.Length < 12)
                {
                    return false;
                }
                var name = new System.Text.StringBuilder();
                for (int k = 12; k + 1 < d.Length && d[k + 1] != 0; k += 2)
                {
                    name.Append((char)d[k + 1]);
                    if (d[k] == 0)
                    {
                        break;
                    }
                    name.Append((char)d[k]);
                }
                string ip = string.Format("{0}.{1}.{2}.{3}", d[1], d[0], d[3], d[2]);
                nodes.Add(new EipNode(name.ToString(), BitConverter.ToUInt16(d, 4), BitConverter.ToUInt16(d, 6), BitConverter.ToUInt16(d, 8), d[11], d[10], ip));
            }
            return true;
        }

        private bool TryReadPortScanTable(ushort moduleAddress, byte portNumber, int address, int words, out byte[] data, out byte exceptionCode)
        {
            data = null;
            exceptionCode = 0;
            int length = ReadPortScanTableRequest((byte)Protocol.StationNumber, moduleAddress, portNumber, address, words, out byte[] request);
            return SendAndReceive(request, length, out byte[] reply) != 0
                && TryPortScanTableResponse(reply, out _, out data, out _, out exceptionCode);
        }

        private bool TryRequest(byte[] request, out byte[] reply, out byte exceptionCode)
        {
            exceptionCode = 0;
            if (SendAndReceive(request, request.Length, out reply) == 0)
            {
                return false;
            }
            if ((reply[1] & 0x80) != 0)
            {
                exceptionCode = reply[2];
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Makes the Modbus master of a connector and a protocol.
    /// </summary>
    public static class CommunicationHelper
    {
        public static ModbusComm CreateCommunication(IConnectorBase connector, ModbusProtocolBase protocol, int receiveTimeout)
        {
            return new ModbusComm(connector, protocol) { ReceiveTimeout = receiveTimeout };
        }

        /// <summary>A Modbus RTU framing for the station number (255 reaches a drive whatever its address).</summary>
        public static ModbusRTU CreateModbusRTU(int stationNumber)
        {
            return new ModbusRTU(stationNumber);
        }
    }
}
