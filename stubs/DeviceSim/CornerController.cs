// Stand-in for a Corner series controller as the Corner communication manager reads and writes
// its registers (function 0x43 of the controller protocol, frame as 0x42: station, function code
// high first, byte count high first, data): 4302 reads records of an address (4 bytes, high first)
// and a byte length (2 bytes), answered with the byte length (2 bytes) and the bytes of each; 4304
// writes records of an address, a byte length and that many bytes, the value high byte first. Each
// address holds the bytes last written to it, low byte first as the controller's memory keeps them
// and 4302 gives them (zeros before).
// Other requests go to the AS station stand-in. Every reply that carries data is closed by a CRC-16
// (Modbus, low byte first) of the bytes before it: the manager counts two bytes after the data.
using System;
using System.Collections.Generic;
using System.IO;

namespace DeviceSim
{
    public class CornerController : AsStation
    {
        private readonly Dictionary<uint, byte[]> memory = new Dictionary<uint, byte[]>();

        public CornerController(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>The bytes held at an address, low byte first.</summary>
        public byte[] this[uint address]
        {
            get { lock (memory) return memory.TryGetValue(address, out var value) ? (byte[])value.Clone() : new byte[0]; }
            set { lock (memory) memory[address] = (byte[])value.Clone(); }
        }

        protected override byte[] Answer(byte[] body)
        {
            byte[] reply = body.Length < 5 || body[1] != 0x43 || (body[2] != 0x02 && body[2] != 0x04) ? base.Answer(body) : Registers(body);
            // A reply with data (not an exception) is closed by the CRC.
            if (reply == null || reply.Length < 5 || (reply[1] & 0x80) != 0 || (reply[3] << 8 | reply[4]) == 0)
                return reply;
            ushort crc = 0xFFFF;
            foreach (byte b in reply)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) == 1 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            Array.Resize(ref reply, reply.Length + 2);
            reply[reply.Length - 2] = (byte)crc;
            reply[reply.Length - 1] = (byte)(crc >> 8);
            return reply;
        }

        private byte[] Registers(byte[] body)
        {
            var data = new MemoryStream();
            int at = 5;
            lock (memory)
            {
                while (at + 6 <= body.Length)
                {
                    uint address = (uint)(body[at] << 24 | body[at + 1] << 16 | body[at + 2] << 8 | body[at + 3]);
                    int length = body[at + 4] << 8 | body[at + 5];
                    at += 6;
                    if (body[2] == 0x04)
                    {
                        if (at + length > body.Length)
                            return new byte[] { UnitId, 0xC3, body[2], 0x74, 0x03 };
                        var value = new byte[length];
                        Array.Copy(body, at, value, 0, length);
                        Array.Reverse(value);
                        memory[address] = value;
                        at += length;
                        continue;
                    }
                    memory.TryGetValue(address, out var held);
                    var read = new byte[length];
                    if (held != null)
                        Array.Copy(held, read, Math.Min(length, held.Length));
                    data.WriteByte((byte)(length >> 8));
                    data.WriteByte((byte)length);
                    data.Write(read, 0, length);
                }
            }
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x43;
            reply[2] = body[2];
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            Array.Copy(data.ToArray(), 0, reply, 5, data.Length);
            return reply;
        }
    }
}
