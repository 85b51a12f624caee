using System;

namespace SolsaVel.Common.Communication.Protocol.Modbus
{
    /// <summary>
    /// The data part of the last reply that Unpack accepted.
    /// </summary>
    public class ResponseBlock
    {
        public byte SlaveId { get; set; }

        public byte FunctionCode { get; set; }

        public int ByteCount { get; set; }

        public byte[] Data { get; set; } = new byte[0];
    }

    /// <summary>
    /// Builds Modbus request frames [slave id, function, fields, data] for the function set last and
    /// checks the reply frames against it.
    /// </summary>
    public class ModbusPacketFactory
    {
        private byte _slaveId;
        private byte _functionCode;
        private short _beginAddress;
        private short _wordCount;
        private string _lastError = string.Empty;

        public ResponseBlock ResponseBlock { get; private set; } = new ResponseBlock();

        /// <summary>
        /// Read holding registers.
        /// </summary>
        public void Set03FuncParams(short slaveId, short beginAddress, short wordCount)
        {
            SetFunction(slaveId, 0x03, beginAddress, wordCount);
        }

        /// <summary>
        /// Write multiple registers; Pack takes the register bytes, high byte first.
        /// </summary>
        public void Set10FuncParams(short slaveId, short beginAddress, short wordCount)
        {
            SetFunction(slaveId, 0x10, beginAddress, wordCount);
        }

        /// <summary>
        /// Encapsulated interface transport; Pack takes the MEI type and its fields.
        /// </summary>
        public void Set2BFuncParams(short slaveId)
        {
            SetFunction(slaveId, 0x2B, 0, 0);
        }

        private void SetFunction(short slaveId, byte functionCode, short beginAddress, short wordCount)
        {
            _slaveId = (byte)slaveId;
            _functionCode = functionCode;
            _beginAddress = beginAddress;
            _wordCount = wordCount;
        }

        public byte[] Pack(byte[] data, int count)
        {
            byte[] fields;
            switch (_functionCode)
            {
                case 0x03:
                    fields = new byte[] { (byte)(_beginAddress >> 8), (byte)_beginAddress, (byte)(_wordCount >> 8), (byte)_wordCount };
                    break;
                case 0x10:
                    fields = new byte[] { (byte)(_beginAddress >> 8), (byte)_beginAddress, (byte)(_wordCount >> 8), (byte)_wordCount, (byte)count };
                    break;
                default:
                    fields = new byte[0];
                    break;
            }
            byte[] frame = new byte[2 + fields.Length + count];
            frame[0] = _slaveId;
            frame[1] = _functionCode;
            Array.Copy(fields, 0, frame, 2, fields.Length);
            if (count > 0)
                Array.Copy(data, 0, frame, 2 + fields.Length, count);
            return frame;
        }

        public bool Unpack(byte[] reply)
        {
            ResponseBlock = new ResponseBlock();
            if (reply == null || reply.Length < 3)
                return Fail("No reply or the reply is too short");
            if (reply[0] != _slaveId)
                return Fail(string.Format("Reply from slave {0}, expected {1}", reply[0], _slaveId));
            if (reply[1] == (_functionCode | 0x80))
                return Fail(string.Format("Exception code 0x{0:X2} for function 0x{1:X2}", reply[2], _functionCode));
            if (reply[1] != _functionCode)
                return Fail(string.Format("Reply to function 0x{0:X2}, expected 0x{1:X2}", reply[1], _functionCode));

            ResponseBlock.SlaveId = reply[0];
            ResponseBlock.FunctionCode = reply[1];
            if (_functionCode == 0x03)
            {
                ResponseBlock.ByteCount = reply[2];
                if (reply.Length < 3 + reply[2])
                    return Fail("The reply holds fewer bytes than its byte count");
                ResponseBlock.Data = new byte[reply[2]];
                Array.Copy(reply, 3, ResponseBlock.Data, 0, reply[2]);
            }
            else
            {
                ResponseBlock.Data = new byte[reply.Length - 2];
                Array.Copy(reply, 2, ResponseBlock.Data, 0, ResponseBlock.Data.Length);
                ResponseBlock.ByteCount = ResponseBlock.Data.Length;
            }
            _lastError = string.Empty;
            return true;
        }

        public string GetLastError()
        {
            return _lastError;
        }

        private bool Fail(string message)
        {
            _lastError = message;
            return false;
        }
    }
}
