using System;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AH
{
    /// <summary>
    /// What the request set last asked for.
    /// </summary>
    public class AhRequestBlock
    {
        /// <summary>
        /// The words a read (0x4221, 0x4254) asked for.
        /// </summary>
        public int WordCount { get; set; }
    }

    /// <summary>
    /// The head fields of the replies that carry them; Data holds what follows them.
    /// </summary>
    public partial class AhResponseBlock
    {
        public ushort AccessCode { get; set; }
        public uint RestoreQuantity { get; set; }
        public ushort Status { get; set; }
        public ushort NoOfRecords { get; set; }
        public ushort AutoDetectStatus { get; set; }
        public ushort RackCount { get; set; }
        public ushort RackLinkStatus { get; set; }
        public ushort PortStateCount { get; set; }
        public ushort WordCount { get; set; }
        public ushort CheckStatus { get; set; }
        public ushort IOTableChecksum { get; set; }
        public uint IOTableCode { get; set; }
        public ushort RackNo { get; set; }
        public ushort RackId { get; set; }
        public ushort PowerId { get; set; }
        public ushort IOConfigChecksum { get; set; }
        public ushort IOConfigQuantity { get; set; }
        public ushort ConfigDataLength { get; set; }
        public ushort ConfigDataChecksum { get; set; }
        public ushort IOMStoDChecksum { get; set; }
        public ushort IOMStoDQuantity { get; set; }
        public ushort BID { get; set; }
        public ushort SID { get; set; }
        public ushort MsToDAmount { get; set; }
    }

    /// <summary>
    /// The commands of the station, upload, download, status and module requests; a command's
    /// fields are words and double words high byte first, its data follows them in Pack.
    /// </summary>
    public partial class AhPacketFactory
    {
        // The area, action, program type or mode word of the command set last, which selects
        // the head of its reply.
        private int _subCode;

        public AhRequestBlock RequestBlock { get; } = new AhRequestBlock();

        /// <summary>Read non-continuous user registers: the (address, count) list follows as data.</summary>
        public void Set4201FuncParams(int slaveId) => SetCommand(slaveId, 0x01, 0);

        /// <summary>Read the input and output registers: (address, length) pairs follow as data.</summary>
        public void Set4202FuncParams(int slaveId) => SetCommand(slaveId, 0x02, 0);

        /// <summary>Write non-continuous user registers: the items follow as data.</summary>
        public void Set4203FuncParams(int slaveId) => SetCommand(slaveId, 0x03, 0);

        /// <summary>Read byteCount bytes of the program of that type from beginAddress.</summary>
        public void Set4211FuncParams(int slaveId, int programType, int beginAddress, int byteCount)
            => SetCommand(slaveId, 0x11, programType, Word(programType), Long(beginAddress), Word(byteCount));

        public void Set4211FuncParamsProgramType0402(int slaveId, int beginAddress, int byteCount)
            => Set4211FuncParams(slaveId, 0x0402, beginAddress, byteCount);

        public void Set4211FuncParamsProgramType0404(int slaveId, int beginAddress, int byteCount)
            => Set4211FuncParams(slaveId, 0x0404, beginAddress, byteCount);

        /// <summary>Write the program of that type from beginByte under the access code; the bytes follow as data.</summary>
        public void Set4212FuncParams(int slaveId, int accessCode, int programType, int beginByte)
            => SetCommand(slaveId, 0x12, programType, Word(accessCode), Word(programType), Long(beginByte));

        /// <summary>Restore the written program (type 0002); the reply holds the restored quantity.</summary>
        public void Set4212FuncParamsAreaCode0002(int slaveId, int accessCode) => Set4212FuncParams(slaveId, accessCode, 0x0002, 0);

        /// <summary>Write the program to the flash (type 0003).</summary>
        public void Set4212FuncParamsAreaCode0003(int slaveId, int accessCode) => Set4212FuncParams(slaveId, accessCode, 0x0003, 0);

        public void Set4222FuncParamsAreaCode0003(int slaveId, int accessCode)
        {
            Set4222FuncParams(slaveId, accessCode, 0x0003, 0, 0);
        }

        public void Set4222FuncParamsAreaCode0400(int slaveId, int accessCode)
        {
            Set4222FuncParams(slaveId, accessCode, 0x0400, 0, 0);
        }

        /// <summary>Set the operation status of the module in that rack and slot.</summary>
        public void Set4224FuncParams(int slaveId, OperationStatus status, int bid, int sid)
            => SetCommand(slaveId, 0x24, 0, Word((int)status), Word(bid), Word(sid));

        /// <summary>Read noOfRecords records of the error log from startIndex; the reply holds their number.</summary>
        public void Set4226FuncParams(int slaveId, int startIndex, int noOfRecords, int errorLogAmount)
            => SetCommand(slaveId, 0x26, 0, Word(startIndex), Word(noOfRecords), Word(errorLogAmount));

        public void Set4241FuncParams(int slaveId) => SetCommand(slaveId, 0x41, 0);

        public void Set4242FuncParams(int slaveId) => SetCommand(slaveId, 0x42, 0);

        /// <summary>Read count forced devices from startIndex.</summary>
        public void Set4243FuncParams(int slaveId, int startIndex, int count)
            => SetCommand(slaveId, 0x43, 0, Long(startIndex), Long(count));

        /// <summary>Forward the frame that follows as data to the module in that rack and slot, on that port.</summary>
        public void Set4251FuncParams(int slaveId, int bid, int sid, int port)
            => SetCommand(slaveId, 0x51, 0, Word(bid), Word(sid), Word(port));

        /// <summary>Start (mode 0) or poll (mode 1) the automatic detection of the racks.</summary>
        public void Set4252FuncParams(int slaveId, int mode) => SetCommand(slaveId, 0x52, mode, Word(mode));

        /// <summary>Write writeDataWordLength words of a fieldbus module's parameters; they follow as data.</summary>
        public void Set4253FuncParams(int slaveId, int mode, int parameter, int fieldbusModuleAddress, int parameterAddress, int writeDataWordLength)
            => SetCommand(slaveId, 0x53, 0, Word(mode), Word(parameter), Word(fieldbusModuleAddress), Long(parameterAddress), Word(writeDataWordLength));

        /// <summary>
        /// Redundant system: the low byte selects the racks (0) or the port states (1), bit 15
        /// the slave side.
        /// </summary>
        public void Set4255FuncParams(int slaveId, int slaveIDSetting) => SetCommand(slaveId, 0x55, slaveIDSetting, Word(slaveIDSetting));

        /// <summary>Download the I/O table head: checksum, rack count, I/O table code.</summary>
        public void Set4257FuncParamsAreaCode0000(int slaveId, int ioTableChecksum, int rackCount, int ioTableCode)
            => SetCommand(slaveId, 0x57, 0x0000, Word(0x0000), Word(ioTableChecksum), Word(rackCount), Long(ioTableCode));

        /// <summary>Download a rack: number, id, power word; its slots follow as data.</summary>
        public void Set4257FuncParamsAreaCode0001(int slaveId, int rackNo, int rackId, int powerData)
            => SetCommand(slaveId, 0x57, 0x0001, Word(0x0001), Word(rackNo), Word(rackId), Word(powerData));

        public void Set4257FuncParamsAreaCode0002(int slaveId, int ioConfigChecksum, int ioConfigQuantity)
            => SetCommand(slaveId, 0x57, 0x0002, Word(0x0002), Word(ioConfigChecksum), Word(ioConfigQuantity));

        /// <summary>Download a slot's configuration words; they follow as data.</summary>
        public void Set4257FuncParamsAreaCode0003(int slaveId, int bid, int sid, int configDataLength, int configDataChecksum)
            => SetCommand(slaveId, 0x57, 0x0003, Word(0x0003), Word(bid), Word(sid), Word(configDataLength), Word(configDataChecksum));

        public void Set4257FuncParamsAreaCode0004(int slaveId, int ioMStoDChecksum, int ioMStoDQuantity)
            => SetCommand(slaveId, 0x57, 0x0004, Word(0x0004), Word(ioMStoDChecksum), Word(ioMStoDQuantity));

        /// <summary>Download a slot's I/O mappings; (MS, D) pairs follow as data.</summary>
        public void Set4257FuncParamsAreaCode0005(int slaveId, int bid, int sid, int msToDDataCount)
            => SetCommand(slaveId, 0x57, 0x0005, Word(0x0005), Word(bid), Word(sid), Word(msToDDataCount));

        /// <summary>Check the downloaded I/O table; the reply holds the check status.</summary>
        public void Set4257FuncParamsAreaCode0100(int slaveId) => SetCommand(slaveId, 0x57, 0x0100, Word(0x0100));

        public void Set4258FuncParamsAreaCode0000(int slaveId) => SetCommand(slaveId, 0x58, 0x0000, Word(0x0000));

        public void Set4258FuncParamsAreaCode0001(int slaveId, int bid) => SetCommand(slaveId, 0x58, 0x0001, Word(0x0001), Word(bid));

        public void Set4258FuncParamsAreaCode0002(int slaveId) => SetCommand(slaveId, 0x58, 0x0002, Word(0x0002));

        public void Set4258FuncParamsAreaCode0003(int slaveId, int bid, int sid) => SetCommand(slaveId, 0x58, 0x0003, Word(0x0003), Word(bid), Word(sid));

        public void Set4258FuncParamsAreaCode0004(int slaveId) => SetCommand(slaveId, 0x58, 0x0004, Word(0x0004));

        public void Set4258FuncParamsAreaCode0005(int slaveId, int index) => SetCommand(slaveId, 0x58, 0x0005, Word(0x0005), Word(index));

        public void Set4274FuncParams(int slaveId) => SetCommand(slaveId, 0x74, 0);

        public void Set4277FuncParams(int slaveId) => SetCommand(slaveId, 0x77, 0);

        /// <summary>Write the block that follows as data to the area under the access code.</summary>
        public void Set42E1FuncParams(int slaveId, int accessCode, int areaCode)
            => SetCommand(slaveId, 0xE1, areaCode, Word(accessCode), Word(areaCode));

        public void Set42E2FuncParams(int slaveId, int value) => SetCommand(slaveId, 0xE2, value, Word(value));

        private void SetCommand(int slaveId, byte command, int subCode, params byte[][] fields)
        {
            Set(slaveId, command, fields);
            _subCode = subCode;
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
                case 0x26:
                    return Take(2, () => block.NoOfRecords = Word(block.Data, 0));
                case 0x28:
                    if (block.Data.Length >= 2)
                        block.AccessCode = Word(block.Data, 0);
                    return true;
                case 0x52:
                    return Take(4, () => { block.AutoDetectStatus = Word(block.Data, 0); block.RackCount = Word(block.Data, 2); });
                case 0x54:
                    return Take(2, () => block.WordCount = Word(block.Data, 0));
                case 0x55:
                    if ((_subCode & 0xFF) == 0)
                        return Take(4, () => { block.RackCount = Word(block.Data, 0); block.RackLinkStatus = Word(block.Data, 2); });
                    return Take(2, () => block.PortStateCount = Word(block.Data, 0));
                case 0x57:
                    return _subCode != 0x0100 || Take(2, () => block.CheckStatus = Word(block.Data, 0));
                case 0x58:
                    switch (_subCode)
                    {
                        case 0x0000:
                            return Take(8, () => { block.IOTableChecksum = Word(block.Data, 0); block.IOTableCode = Long(block.Data, 2); block.RackCount = Word(block.Data, 6); });
                        case 0x0001:
                            return Take(6, () => { block.RackNo = Word(block.Data, 0); block.RackId = Word(block.Data, 2); block.PowerId = Word(block.Data, 4); });
                        case 0x0002:
                            return Take(4, () => { block.IOConfigChecksum = Word(block.Data, 0); block.IOConfigQuantity = Word(block.Data, 2); });
                        case 0x0003:
                            return Take(4, () => { block.ConfigDataLength = Word(block.Data, 0); block.ConfigDataChecksum = Word(block.Data, 2); });
                        case 0x0004:
                            return Take(4, () => { block.IOMStoDChecksum = Word(block.Data, 0); block.IOMStoDQuantity = Word(block.Data, 2); });
                        default:
                            return Take(6, () => { block.BID = Word(block.Data, 0); block.SID = Word(block.Data, 2); block.MsToDAmount = Word(block.Data, 4); });
                    }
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

        private static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);

        private static uint Long(byte[] data, int offset) => ((uint)Word(data, offset) << 16) | Word(data, offset + 2);
    }

    /// <summary>
    /// Sends each request to the module in rack bid, slot sid inside a forward request (0x4251)
    /// to the CPU, and reads the module's reply out of the CPU's reply.
    /// </summary>
    public class AhForwardPacketFactory : AhPacketFactory
    {
        private readonly AhPacketFactory _forward = new AhPacketFactory();
        private readonly int _bid;
        private readonly int _sid;
        private readonly int _port;

        public AhForwardPacketFactory(int bid, int sid, int port)
        {
            _bid = bid;
            _sid = sid;
            _port = port;
        }

        public override byte[] Pack(byte[] data = null, int count = 0)
        {
            byte[] inner = base.Pack(data, count);
            _forward.Set4251FuncParams(inner[0], _bid, _sid, _port);
            return _forward.Pack(inner, inner.Length);
        }

        public override bool Unpack(byte[] packet)
        {
            if (!_forward.Unpack(packet))
                return Fail(_forward.GetLastError());
            return base.Unpack(_forward.ResponseBlock.Data);
        }
    }
}
