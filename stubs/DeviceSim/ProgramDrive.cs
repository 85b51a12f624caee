// Stand-in for a drive with a built-in controller behind the communication manager, as the drive's
// process manager (070) reads its programs through the controller protocol (0x42): 4211 reads the
// bytes of a program (type (2), start address (4), length (2)) from the programs it keeps, answered
// with the type, the length and the bytes. As the DVP-ES3 takes its axis block and cams (065): 4228
// action 0 hands out a write access code and action 1 takes it back; 4212 under that code (else
// exception 0x7203) writes bytes of a program type (type (2), start address (4), length (2), bytes),
// type 0003 puts the written program in the ones it keeps, type 0002 gives the words it took (4).
// A type it does not keep, as every other request, goes to the AH controller stand-in (exception
// 0xC2, code 0x0001).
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

        private int accessCode;
        private short writtenType;
        private byte[] written = new byte[0];
        private int taken;

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length >= 5 && body[1] == 0x42 && (body[2] == 0x28 || body[2] == 0x12))
                lock (Programs)
                    return Write(body);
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

        private byte[] Write(byte[] body)
        {
            int Word(int at) => body.Length > at + 1 ? body[at] << 8 | body[at + 1] : 0;
            var data = new List<byte>();
            if (body[2] == 0x28)
            {
                if (Word(5) == 0)
                {
                    accessCode = accessCode % 0xFFFF + 1;
                    data.AddRange(new[] { (byte)(accessCode >> 8), (byte)accessCode });
                }
                else if (Word(7) == accessCode)
                    accessCode = 0;
            }
            else if (accessCode == 0 || Word(5) != accessCode)
                return new byte[] { UnitId, 0xC2, 0x12, 0x72, 0x03 };
            else if (Word(7) == 0x0003)
            {
                Programs[writtenType] = written;
                taken = written.Length;
                written = new byte[0];
            }
            else if (Word(7) == 0x0002)
                data.AddRange(new[] { (byte)((taken + 1) / 2 >> 24), (byte)((taken + 1) / 2 >> 16), (byte)((taken + 1) / 2 >> 8), (byte)((taken + 1) / 2) });
            else
            {
                int start = Word(9) << 16 | Word(11), length = Math.Min(Word(13), body.Length - 15);
                if (start == 0 || writtenType != (short)Word(7))
                    written = new byte[0];
                writtenType = (short)Word(7);
                if (written.Length < start + length)
                    Array.Resize(ref written, start + length);
                Array.Copy(body, 15, written, start, length);
            }
            var reply = new byte[5 + data.Count];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = body[2];
            reply[3] = (byte)(data.Count >> 8);
            reply[4] = (byte)data.Count;
            data.CopyTo(reply, 5);
            return reply;
        }
    }
}
