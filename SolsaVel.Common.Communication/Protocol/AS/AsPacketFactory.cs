using System;
using System.IO;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AS
{
    /// <summary>
    /// What the request set last asked for.
    /// </summary>
    public class AsRequestBlock
    {
        /// <summary>
        /// The words a read (0x4221, 0x4254) asked for.
        /// </summary>
        public int WordCount { get; set; }
    }

    /// <summary>
    /// The parts of the last reply that Unpack accepted: the head fields of the replies that
    /// carry them; Data holds what follows them.
    /// </summary>
    public class AsPacketParameter
    {
        public byte SlaveId { get; set; }

        /// <summary>
        /// The function and the command of the reply, e.g. 0x4222, or 0xC222 when refused.
        /// </summary>
        public ushort FuncCode { get; set; }

        /// <summary>
        /// The controller's exception code of a refused request (reply function 0xC2).
        /// </summary>
        public ushort ExceptCode { get; set; }

        public byte[] Data { get; set; } = new byte[0];

        public ushort AccessCode { get; set; }
        public uint RestoreQuantity { get; set; }
        public ushort Status { get; set; }
        public ushort NoOfRecords { get; set; }
        public ushort WordCount { get; set; }
        public byte MpuModuleAmount { get; set; }
        public byte ModuleAmount { get; set; }
        public ushort PowerModuleID { get; set; }
        public ushort IOConfigChecksum { get; set; }
        public ushort IOConfigQuantity { get; set; }
        public ushort ConfigDataLength { get; set; }
        public ushort ConfigDataChecksum { get; set; }
        public uint IOTableCode { get; set; }
        public ushort ConfigurationWay { get; set; }
        public ushort CheckStatus { get; set; }
    }

    /// <summary>
    /// Builds and reads the frames of the AS series controller protocol, which has the frame of
    /// the AH series (function 0x42): station, 0x42, command, the byte count of what follows (high
    /// byte first), the command's fields, the data. Fields are words and double words, high byte
    /// first; module and rack numbers are words. A refused request comes back as function 0xC2,
    /// the command and the exception code.
    /// </summary>
    public class AsPacketFactory
    {
        private const byte Function = 0x42;
        private const byte ExceptionFunction = 0xC2;

        private byte _slaveId;
        private byte _command;
        // The area, action or program type word of the command set last, which selects the head
        // of its reply.
        private int _subCode;
        private byte[] _fields = new byte[0];
        private string _lastError = string.Empty;

        public AsRequestBlock RequestBlock { get; } = new AsRequestBlock();

        public AsPacketParameter ResponseBlock { get; private set; } = new AsPacketParameter();

        /// <summary>Read non-continuous user registers: the (address, count) list follows as data.</summary>
        public void Set4201FuncParams(int slaveId) => Set(slaveId, 0x01, 0);

        /// <summary>Read the input and output registers: (address, length) pairs follow as data.</summary>
        public void Set4202FuncParams(int slaveId) => Set(slaveId, 0x02, 0);

        /// <summary>Write non-continuous user registers: the items follow as data.</summary>
        public void Set4203FuncParams(int slaveId) => Set(slaveId, 0x03, 0);

        /// <summary>Read byteCount bytes of the program of that type from beginAddress.</summary>
        public void Set4211FuncParams(int slaveId, int programType, int beginAddress, int byteCount)
            => Set(slaveId, 0x11, programType, Word(programType), Long(beginAddress), Word(byteCount));

        public void Set4211FuncParamsProgramType0402(int slaveId, int beginAddress, int byteCount)
            => Set4211FuncParams(slaveId, 0x0402, beginAddress, byteCount);

        /// <summary>Write the program of that type from beginByte under the access code; the bytes follow as data.</summary>
        public void Set4212FuncParams(int slaveId, int accessCode, int programType, int beginByte)
            => Set(slaveId, 0x12, programType, Word(accessCode), Word(programType), Long(beginByte));

        /// <summary>Restore the written program (type 0002); the reply holds the restored quantity.</summary>
        public void Set4212FuncParamsAreaCode0002(int slaveId, int accessCode) => Set4212FuncParams(slaveId, accessCode, 0x0002, 0);

        /// <summary>Write the program to the flash (type 0003).</summary>
        public void Set4212FuncParamsAreaCode0003(int slaveId, int accessCode) => Set4212FuncParams(slaveId, accessCode, 0x0003, 0);

        /// <summary>Read wordCount words from the device address beginAddress.</summary>
        public void Set4221FuncParams(int slaveId, int beginAddress, int wordCount)
        {
            Set(slaveId, 0x21, 0, Long(beginAddress), Word(wordCount));
            RequestBlock.WordCount = wordCount;
        }

        /// <summary>Write wordCount words from the device address under the access code; they follow as data.</summary>
        public void Set4222FuncParams(int slaveId, int accessCode, int beginAddress, int wordCount)
            => Set(slaveId, 0x22, 0, Word(accessCode), Long(beginAddress), Word(wordCount));

        /// <summary>Close the writes under the access code (area 0003).</summary>
        public void Set4222FuncParamsAreaCode0003(int slaveId, int accessCode)
            => Set(slaveId, 0x22, 0x0003, Word(accessCode), Long(0x0003), Word(0));

        /// <summary>Set the operation status of the module in that rack and slot; the reply holds the status.</summary>
        public void Set4224FuncParams(int slaveId, OperationStatus status, int bid, int sid)
            => Set(slaveId, 0x24, 0, Word((int)status), Word(bid), Word(sid));

        /// <summary>Read noOfRecords records of the error log from startIndex; the reply holds their number.</summary>
        public void Set4226FuncParams(int slaveId, int startIndex, int noOfRecords, int errorLogAmount)
            => Set(slaveId, 0x26, 0, Word(startIndex), Word(noOfRecords), Word(errorLogAmount));

        public void Set4227FuncParams(int slaveId, int index) => Set(slaveId, 0x27, 0, Word(index));

        /// <summary>Ask for the write access code (action 0000); the reply holds it.</summary>
        public void Set4228FuncParamsActionType0000(int slaveId) => Set(slaveId, 0x28, 0x0000, Word(0x0000));

        /// <summary>Give the write access code back (action 0001).</summary>
        public void Set4228FuncParamsActionType0001(int slaveId, int accessCode) => Set(slaveId, 0x28, 0x0001, Word(0x0001), Word(accessCode));

        /// <summary>Read the controller's system information: CPU code, firmware version, state.</summary>
        public void Set4229FuncParams(int slaveId) => Set(slaveId, 0x29, 0);

        /// <summary>Read count system items; their IDs follow as data.</summary>
        public void Set422AFuncParams(int slaveId, int count) => Set(slaveId, 0x2A, 0, Word(count));

        public void Set4241FuncParams(int slaveId) => Set(slaveId, 0x41, 0);

        public void Set4242FuncParams(int slaveId) => Set(slaveId, 0x42, 0);

        /// <summary>Read count forced devices from startIndex.</summary>
        public void Set4243FuncParams(int slaveId, int startIndex, int count) => Set(slaveId, 0x43, 0, Long(startIndex), Long(count));

        /// <summary>The amounts of modules of the CPU (head) and of each remote rack (one byte each).</summary>
        public void Set4252FuncParamsAreaCode0000(int slaveId) => Set(slaveId, 0x52, 0x0000, Word(0x0000));

        /// <summary>The module records of moduleAmount modules of a rack from a slot; the reply holds the power module.</summary>
        public void Set4252FuncParamsAreaCode0001(int slaveId, int bid, int sid, int moduleAmount)
            => Set(slaveId, 0x52, 0x0001, Word(0x0001), Word(bid), Word(sid), Word(moduleAmount));

        /// <summary>The checksum and size of the I/O configuration.</summary>
        public void Set4252FuncParamsAreaCode0002(int slaveId) => Set(slaveId, 0x52, 0x0002, Word(0x0002));

        /// <summary>The configuration words of the module in that rack and slot.</summary>
        public void Set4252FuncParamsAreaCode0003(int slaveId, int bid, int sid)
            => Set(slaveId, 0x52, 0x0003, Word(0x0003), Word(bid), Word(sid));

        /// <summary>The IO-Link device on a port of the module in that rack and slot.</summary>
        public void Set4252FuncParamsAreaCode0005(int slaveId, int bid, int sid, int port)
            => Set(slaveId, 0x52, 0x0005, Word(0x0005), Word(bid), Word(sid), Word(port));

        /// <summary>The module amount of a head module (the CPU is 1).</summary>
        public void Set4252FuncParamsAreaCode0010(int slaveId, int rtuIndex) => Set(slaveId, 0x52, 0x0010, Word(0x0010), Word(rtuIndex));

        /// <summary>The checksum and size of the I/O configuration of a head module.</summary>
        public void Set4252FuncParamsAreaCode0012(int slaveId, int rtuIndex) => Set(slaveId, 0x52, 0x0012, Word(0x0012), Word(rtuIndex));

        /// <summary>The function cards of the module in that rack and slot.</summary>
        public void Set4252FuncParamsAreaCode0020(int slaveId, int bid, int sid)
            => Set(slaveId, 0x52, 0x0020, Word(0x0020), Word(bid), Word(sid));

        /// <summary>Write wordCount words to the memory area of the module in that rack and slot; they follow as data.</summary>
        public void Set4253FuncParams(int slaveId, int bid, int sid, int areaCode, int beginAddress, int wordCount)
            => Set(slaveId, 0x53, 0, Word(bid), Word(sid), Word(areaCode), Long(beginAddress), Word(wordCount));

        /// <summary>Read wordCount words of the memory area of the module in that rack and slot; the reply starts with the count.</summary>
        public void Set4254FuncParams(int slaveId, int bid, int sid, int areaCode, int beginAddress, int wordCount)
        {
            Set(slaveId, 0x54, 0, Word(bid), Word(sid), Word(areaCode), Long(beginAddress), Word(wordCount));
            RequestBlock.WordCount = wordCount;
        }

        /// <summary>Download the module amounts: the CPU's, then one byte per remote rack as data.</summary>
        public void Set4257FuncParamsAreaCode0000(int slaveId, int mpuModuleAmount) => Set(slaveId, 0x57, 0x0000, Word(0x0000), Word(mpuModuleAmount));

        /// <summary>Download moduleAmount module records of a rack from a slot, with its power module; they follow as data.</summary>
        public void Set4257FuncParamsAreaCode0001(int slaveId, int bid, int sid, int powerModuleId, int moduleAmount)
            => Set(slaveId, 0x57, 0x0001, Word(0x0001), Word(bid), Word(sid), Word(powerModuleId), Word(moduleAmount));

        public void Set4257FuncParamsAreaCode0002(int slaveId, int ioConfigChecksum, int ioConfigQuantity)
            => Set(slaveId, 0x57, 0x0002, Word(0x0002), Word(ioConfigChecksum), Word(ioConfigQuantity));

        /// <summary>Download a module's configuration words; they follow as data.</summary>
        public void Set4257FuncParamsAreaCode0003(int slaveId, int bid, int sid, int configDataLength, int configDataChecksum)
            => Set(slaveId, 0x57, 0x0003, Word(0x0003), Word(bid), Word(sid), Word(configDataLength), Word(configDataChecksum));

        /// <summary>Download the IO-Link setting of a port of the module; it follows as data.</summary>
        public void Set4257FuncParamsAreaCode0004(int slaveId, int bid, int sid, int port)
            => Set(slaveId, 0x57, 0x0004, Word(0x0004), Word(bid), Word(sid), Word(port));

        public void Set4257FuncParamsAreaCode0006(int slaveId, long ioTableCode) => Set(slaveId, 0x57, 0x0006, Word(0x0006), Long((int)ioTableCode));

        /// <summary>Download the function card setting of the module; it follows as data.</summary>
        public void Set4257FuncParamsAreaCode0008(int slaveId, int bid, int sid) => Set(slaveId, 0x57, 0x0008, Word(0x0008), Word(bid), Word(sid));

        public void Set4257FuncParamsAreaCode0010(int slaveId, int rtuIndex, int moduleAmount)
            => Set(slaveId, 0x57, 0x0010, Word(0x0010), Word(rtuIndex), Word(moduleAmount));

        public void Set4257FuncParamsAreaCode0012(int slaveId, int rtuIndex, int ioConfigChecksum, int ioConfigQuantity)
            => Set(slaveId, 0x57, 0x0012, Word(0x0012), Word(rtuIndex), Word(ioConfigChecksum), Word(ioConfigQuantity));

        public void Set4257FuncParamsAreaCode0016(int slaveId, int rtuIndex, int ioTableCode)
            => Set(slaveId, 0x57, 0x0016, Word(0x0016), Word(rtuIndex), Long(ioTableCode));

        /// <summary>Check the downloaded I/O table; the reply holds the check status.</summary>
        public void Set4257FuncParamsAreaCode0100(int slaveId) => Set(slaveId, 0x57, 0x0100, Word(0x0100));

        /// <summary>Check the downloaded I/O table of the head modules; the reply holds the check status.</summary>
        public void Set4257FuncParamsAreaCode0200(int slaveId) => Set(slaveId, 0x57, 0x0200, Word(0x0200));

        public void Set4258FuncParamsAreaCode0000(int slaveId) => Set(slaveId, 0x58, 0x0000, Word(0x0000));

        public void Set4258FuncParamsAreaCode0001(int slaveId, int bid, int sid, int moduleAmount)
            => Set(slaveId, 0x58, 0x0001, Word(0x0001), Word(bid), Word(sid), Word(moduleAmount));

        public void Set4258FuncParamsAreaCode0002(int slaveId) => Set(slaveId, 0x58, 0x0002, Word(0x0002));

        public void Set4258FuncParamsAreaCode0003(int slaveId, int bid, int sid) => Set(slaveId, 0x58, 0x0003, Word(0x0003), Word(bid), Word(sid));

        public void Set4258FuncParamsAreaCode0004(int slaveId, int bid, int sid, int port)
            => Set(slaveId, 0x58, 0x0004, Word(0x0004), Word(bid), Word(sid), Word(port));

        /// <summary>The I/O table code of the last download.</summary>
        public void Set4258FuncParamsAreaCode0006(int slaveId) => Set(slaveId, 0x58, 0x0006, Word(0x0006));

        /// <summary>How the remote I/O is configured.</summary>
        public void Set4258FuncParamsAreaCode0007(int slaveId) => Set(slaveId, 0x58, 0x0007, Word(0x0007));

        public void Set4258FuncParamsAreaCode0010(int slaveId, int rtuIndex) => Set(slaveId, 0x58, 0x0010, Word(0x0010), Word(rtuIndex));

        public void Set4258FuncParamsAreaCode0012(int slaveId, int rtuIndex) => Set(slaveId, 0x58, 0x0012, Word(0x0012), Word(rtuIndex));

        public void Set4258FuncParamsAreaCode0016(int slaveId, int rtuIndex) => Set(slaveId, 0x58, 0x0016, Word(0x0016), Word(rtuIndex));

        /// <summary>The steps of a request that the controller answers later: the reply holds its status, then its data.</summary>
        public void Set4261FuncParams(int slaveId, int requestStatus) => Set(slaveId, 0x61, 0, Word(requestStatus));

        public void Set4262FuncParams(int slaveId, int requestStatus) => Set(slaveId, 0x62, 0, Word(requestStatus));

        public void Set4263FuncParams(int slaveId) => Set(slaveId, 0x63, 0);

        public void Set4264FuncParams(int slaveId, int parameterCode) => Set(slaveId, 0x64, 0, Word(parameterCode));

        public void Set4265FuncParams(int slaveId, int requestStatus) => Set(slaveId, 0x65, 0, Word(requestStatus));

        public void Set4269FuncParams(int slaveId, int requestStatus) => Set(slaveId, 0x69, 0, Word(requestStatus));

        /// <summary>Write the block that follows as data to the area.</summary>
        public void Set42E1FuncParams(int slaveId, int areaCode) => Set(slaveId, 0xE1, areaCode, Word(areaCode));

        public void Set42E2FuncParams(int slaveId, int value) => Set(slaveId, 0xE2, value, Word(value));

        public void Set42E8FuncParams(int slaveId, int status) => Set(slaveId, 0xE8, status, Word(status));

        /// <summary>
        /// The frame of the command set last with count bytes of data after its fields.
        /// </summary>
        public byte[] Pack(byte[] data = null, int count = 0)
        {
            using (var ms = new MemoryStream())
            {
                // A program write (4212) gives the byte count of its bytes before them.
                bool counted = _command == 0x12 && count > 0;
                int length = _fields.Length + count + (counted ? 2 : 0);
                ms.WriteByte(_slaveId);
                ms.WriteByte(Function);
                ms.WriteByte(_command);
                ms.WriteByte((byte)(length >> 8));
                ms.WriteByte((byte)length);
                ms.Write(_fields, 0, _fields.Length);
                if (counted)
                {
                    ms.WriteByte((byte)(count >> 8));
                    ms.WriteByte((byte)count);
                }
                if (count > 0)
                    ms.Write(data, 0, count);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads a reply to the command set last; false with the reason in GetLastError otherwise.
        /// </summary>
        public bool Unpack(byte[] packet)
        {
            ResponseBlock = new AsPacketParameter();
            if (packet == null || packet.Length < 5)
                return Fail("No reply or the reply is too short");
            ResponseBlock.SlaveId = packet[0];
            ResponseBlock.FuncCode = (ushort)((packet[1] << 8) | packet[2]);
            if (packet[0] != _slaveId)
                return Fail(string.Format("Reply from station {0}, expected {1}", packet[0], _slaveId));
            if (packet[2] != _command)
                return Fail(string.Format("Reply to command 0x42{0:X2}, expected 0x42{1:X2}", packet[2], _command));
            if (packet[1] == ExceptionFunction)
            {
                ResponseBlock.ExceptCode = (ushort)((packet[3] << 8) | packet[4]);
                return Fail(string.Format("Exception code 0x{0:X4} for command 0x42{1:X2}", ResponseBlock.ExceptCode, _command));
            }
            if (packet[1] != Function)
                return Fail(string.Format("Reply to function 0x{0:X2}, expected 0x42", packet[1]));
            int length = (packet[3] << 8) | packet[4];
            if (packet.Length < 5 + length)
                return Fail("The reply holds fewer bytes than its length");
            ResponseBlock.Data = new byte[length];
            Array.Copy(packet, 5, ResponseBlock.Data, 0, length);
            if (!ReadReplyHead())
                return Fail("The reply is too short for command 0x42" + _command.ToString("X2"));
            _lastError = string.Empty;
            return true;
        }

        public string GetLastError()
        {
            return _lastError;
        }

        /// <summary>
        /// Moves the head fields of the reply to the set command into ResponseBlock; false when
        /// the data is shorter than the head.
        /// </summary>
        private bool ReadReplyHead()
        {
            var block = ResponseBlock;
            switch (_command)
            {
                case 0x11: // the program type and byte count before the bytes
                    return Take(4, () => { });
                case 0x12:
                    if (_subCode == 0x0002)
                        return Take(4, () => block.RestoreQuantity = Long(block.Data, 0));
                    return block.Data.Length < 2 || Take(2, () => block.Status = Word(block.Data, 0));
                case 0x21:
                    block.WordCount = (ushort)(block.Data.Length / 2);
                    return true;
                case 0x24:
                case 0x61:
                case 0x62:
                case 0x65:
                case 0x69:
                    return Take(2, () => block.Status = Word(block.Data, 0));
                case 0x26:
                    return Take(2, () => block.NoOfRecords = Word(block.Data, 0));
                case 0x28:
                    if (block.Data.Length >= 2)
                        block.AccessCode = Word(block.Data, 0);
                    return true;
                case 0x52:
                case 0x58:
                    switch (_subCode)
                    {
                        case 0x0000:
                            return Take(2, () => block.MpuModuleAmount = (byte)Word(block.Data, 0));
                        case 0x0001:
                            return Take(2, () => block.PowerModuleID = Word(block.Data, 0));
                        case 0x0002:
                        case 0x0012:
                            return Take(4, () => { block.IOConfigChecksum = Word(block.Data, 0); block.IOConfigQuantity = Word(block.Data, 2); });
                        case 0x0003:
                            return Take(4, () => { block.ConfigDataLength = Word(block.Data, 0); block.ConfigDataChecksum = Word(block.Data, 2); });
                        case 0x0006:
                        case 0x0016:
                            return _command != 0x58 || Take(4, () => block.IOTableCode = Long(block.Data, 0));
                        case 0x0007:
                            return Take(2, () => block.ConfigurationWay = Word(block.Data, 0));
                        case 0x0010:
                            return Take(2, () => block.ModuleAmount = (byte)Word(block.Data, 0));
                        default:
                            return true;
                    }
                case 0x54:
                    return Take(2, () => block.WordCount = Word(block.Data, 0));
                case 0x57:
                    return (_subCode != 0x0100 && _subCode != 0x0200) || Take(2, () => block.CheckStatus = Word(block.Data, 0));
                case 0xE8:
                    return Take(4, () => block.RestoreQuantity = Long(block.Data, 0));
                default:
                    return true;
            }
        }

        /// <summary>
        /// Reads the head of length bytes and leaves what follows it in Data.
        /// </summary>
        private bool Take(int length, Action read)
        {
            if (ResponseBlock.Data.Length < length)
                return false;
            read();
            var rest = new byte[ResponseBlock.Data.Length - length];
            Array.Copy(ResponseBlock.Data, length, rest, 0, rest.Length);
            ResponseBlock.Data = rest;
            return true;
        }

        private void Set(int slaveId, byte command, int subCode, params byte[][] fields)
        {
            _slaveId = (byte)slaveId;
            _command = command;
            _subCode = subCode;
            using (var ms = new MemoryStream())
            {
                foreach (var field in fields)
                    ms.Write(field, 0, field.Length);
                _fields = ms.ToArray();
            }
        }

        private bool Fail(string message)
        {
            _lastError = message;
            return false;
        }

        private static byte[] Word(int value) => new[] { (byte)(value >> 8), (byte)value };

        private static byte[] Long(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);

        private static uint Long(byte[] data, int offset) => ((uint)Word(data, offset) << 16) | Word(data, offset + 2);
    }
}
