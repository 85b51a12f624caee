// Stand-in for a drive with a built-in controller behind the communication manager, as the drive's
// process manager (070) reads its programs through the controller protocol (0x42): 4211 reads the
// bytes of a program (type (2), start address (4), length (2)) from the programs it keeps, answered
// with the type, the length and the bytes. A type it does not keep, as every other request, goes to
// the AH controller stand-in (exception 0xC2, code 0x0001).
using System;
using System.Collections.Generic;

namespace DeviceSim
{
    public class ProgramDrive : AhDevice
    {
        public ProgramDrive(int port = 0, byte unitId = 1) : base(port, unitId)
        {
        }

        /// <summary>The programs by type, e.g. 0x03FF the electronic cam table.</summary>
        public Dictionary<short, byte[]> Programs { get; } = new Dictionary<short, byte[]>();

        protected override byte[] Answer(byte[] body)
        {
            byte[] program = null;
            if (body.Length >= 13 && body[1] == 0x42 && body[2] == 0x11)
                lock (Programs)
                    Programs.TryGetValue((short)(body[5] << 8 | body[6]), out program);
            if (program == null)
                return base.Answer(body);
            int start = body[7] << 24 | body[8] << 16 | body[9] << 8 | body[10], length = body[11] << 8 | body[12];
            var reply = new byte[9 + length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = 0x11;
            reply[3] = (byte)((4 + length) >> 8);
            reply[4] = (byte)(4 + length);
            Array.Copy(body, 5, reply, 5, 2);
            Array.Copy(body, 11, reply, 7, 2);
            if (start < program.Length)
                Array.Copy(program, start, reply, 9, Math.Min(length, program.Length - start));
            return reply;
        }
    }
}
