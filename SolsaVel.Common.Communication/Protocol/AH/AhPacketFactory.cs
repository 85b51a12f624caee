using System;
using System.IO;

namespace SolsaVel.Common.Communication.Protocol.AH
{
    /// <summary>
    /// The parts of the last reply that Unpack accepted.
    /// </summary>
    public partial class AhResponseBlock
    {
        public byte SlaveId { get; set; }

        /// <summary>
        /// The function and the command of the reply, e.g. 0x4255, or 0xC255 when refused.
        /// </summary>
        public ushort FuncCode { get; set; }

        /// <summary>
        /// The controller's exception code of a refused request (reply function 0xC2).
        /// </summary>
        public ushort ExceptCode { get; set; }

        /// <summary>
        /// The data after the length field, words high byte first.
        /// </summary>
        public byte[] Data { get; set; } = new byte[0];
    }

    /// <summary>
    /// Builds and reads the frames of the controller protocol (function 0x42): station, 0x42,
    /// command, the byte count of what follows (high byte first), the command's fields, the data.
    /// A reply carries the same head and the data; a refused request comes back as function 0xC2,
    /// the command and the exception code.
    /// </summary>
    public partial class AhPacketFactory
    {
        private const byte Function = 0x42;
        private const byte ExceptionFunction = 0xC2;

        private byte _slaveId;
        private byte _command;
        private byte[] _fields = new byte[0];
        private string _lastError = string.Empty;

        public AhResponseBlock ResponseBlock { get; private set; } = new AhResponseBlock();

        /// <summary>
        /// Read readWordLength words of the memory area from the word address readStartAddress.
        /// </summary>
        public void Set4221FuncParams(int slaveId, int areaCode, int readStartAddress, int readWordLength)
        {
            Set(slaveId, 0x21, Word(areaCode), Long(readStartAddress), Word(readWordLength));
            RequestBlock.WordCount = readWordLength;
        }

        /// <summary>
        /// Write count units of the memory area from the address under the access code; the data
        /// follows in Pack.
        /// </summary>
        public void Set4222FuncParams(int slaveId, int accessCode, int areaCode, int address, int count)
        {
            Set(slaveId, 0x22, Word(accessCode), Word(areaCode), Long(address), Word(count));
        }

        /// <summary>
        /// Ask for the write access code (action 0000); the reply holds it.
        /// </summary>
        public void Set4228FuncParamsActionType0000(int slaveId)
        {
            Set(slaveId, 0x28, Word(0x0000));
        }

        /// <summary>
        /// Give the write access code back (action 0001).
        /// </summary>
        public void Set4228FuncParamsActionType0001(int slaveId, int accessCode)
        {
            Set(slaveId, 0x28, Word(0x0001), Word(accessCode));
        }

        /// <summary>
        /// Read the controller's system information: CPU code, firmware version, state.
        /// </summary>
        public void Set4229FuncParams(int slaveId)
        {
            Set(slaveId, 0x29);
        }

        /// <summary>
        /// Read count system items; their IDs follow as data in Pack.
        /// </summary>
        public void Set422AFuncParams(int slaveId, int count)
        {
            Set(slaveId, 0x2A, Word(count));
        }

        /// <summary>
        /// Read readWordLength words of the memory area of the module in that rack and slot from
        /// the word address readStartAddress.
        /// </summary>
        public void Set4254FuncParams(int slaveId, int rackAddress, int slotAddress, int areaCode, int readStartAddress, int readWordLength)
        {
            Set(slaveId, 0x54, Word(rackAddress), Word(slotAddress), Word(areaCode), Long(readStartAddress), Word(readWordLength));
            RequestBlock.WordCount = readWordLength;
        }

        /// <summary>
        /// The frame of the command set last with count bytes of data after its fields.
        /// </summary>
        public virtual byte[] Pack(byte[] data = null, int count = 0)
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
        public virtual bool Unpack(byte[] packet)
        {
            ResponseBlock = new AhResponseBlock();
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

        private void Set(int slaveId, byte command, params byte[][] fields)
        {
            _slaveId = (byte)slaveId;
            _command = command;
            using (var ms = new MemoryStream())
            {
                foreach (var field in fields)
                    ms.Write(field, 0, field.Length);
                _fields = ms.ToArray();
            }
        }

        private static byte[] Word(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] Long(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        protected bool Fail(string message)
        {
            _lastError = message;
            return false;
        }
    }
}
