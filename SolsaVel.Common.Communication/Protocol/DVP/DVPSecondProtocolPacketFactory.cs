using System;

namespace SolsaVel.Common.Communication.Protocol.DVP
{
    /// <summary>
    /// The parts of the last reply that Unpack accepted.
    /// </summary>
    public class DVPSecondProtocolResponseBlock
    {
        public ushort ModelCode { get; set; }
    }

    /// <summary>
    /// The controller's second protocol: 0x67 reads the model (machine) code. The request is the
    /// station and the function; the reply adds the byte count and the code, high byte first.
    /// </summary>
    public class DVPSecondProtocolPacketFactory
    {
        private const byte ReadModelCode = 0x67;

        private byte _slaveId;
        private byte _functionCode;
        private string _lastError = string.Empty;

        public DVPSecondProtocolResponseBlock ResponseBlock { get; private set; } = new DVPSecondProtocolResponseBlock();

        public void Set67FuncParams(short slaveId)
        {
            _slaveId = (byte)slaveId;
            _functionCode = ReadModelCode;
        }

        public byte[] Pack(byte[] data, int count)
        {
            var frame = new byte[2 + count];
            frame[0] = _slaveId;
            frame[1] = _functionCode;
            if (count > 0)
                Array.Copy(data, 0, frame, 2, count);
            return frame;
        }

        public bool Unpack(byte[] packet)
        {
            ResponseBlock = new DVPSecondProtocolResponseBlock();
            if (packet == null || packet.Length < 3)
                return Fail("No reply or the reply is too short");
            if (packet[0] != _slaveId)
                return Fail(string.Format("Reply from station {0}, expected {1}", packet[0], _slaveId));
            if (packet[1] == (_functionCode | 0x80))
                return Fail(string.Format("Exception code 0x{0:X2} for function 0x{1:X2}", packet[2], _functionCode));
            if (packet[1] != _functionCode || packet.Length < 5 || packet[2] < 2)
                return Fail(string.Format("Malformed reply to function 0x{0:X2}", _functionCode));
            ResponseBlock.ModelCode = (ushort)((packet[3] << 8) | packet[4]);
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
