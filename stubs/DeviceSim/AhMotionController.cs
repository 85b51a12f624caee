// Stand-in for a motion controller with a servo drive on its EtherCAT bus: the AH controller
// stand-in that also answers, from its system data and from the drive's object dictionary:
// 4221/4222 read and write a drive object (areas F004/F005, address = drive station, index,
// sub-index), 4224 stops the program, 4228 hands out
// and takes back the write access code, 4229 gives CPU code, firmware and state, 422A the
// firmware version item 0x1060. Other requests go to the AH controller stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceSim
{
    public class AhMotionController : AhDevice
    {
        private readonly Dictionary<uint, byte[]> objects = new Dictionary<uint, byte[]>();
        private int accessCode;

        public AhMotionController(int port = 0, byte station = 1) : base(port, station)
        {
            SetDriveObject(0x1000, 0, 0x00020192); // CiA 402 drive
            SetDriveObject(0x1018, 1, 0x100);       // vendor, product code, revision of the stand-in
            SetDriveObject(0x1018, 2, 0xA2);
            SetDriveObject(0x1018, 3, 0x10000);
        }

        public ushort CpuCode { get; set; } = 0x60C3;

        /// <summary>The two firmware bytes of the system data.</summary>
        public byte[] Firmware { get; set; } = { 0x02, 0x00 };

        /// <summary>The four bytes of the firmware version item (422A).</summary>
        public byte[] FirmwareVersionItem { get; set; } = { 1, 2, 3, 0 };

        /// <summary>0 stopped, 1 running.</summary>
        public ushort State { get; set; }

        /// <summary>True while the write access code is handed out.</summary>
        public bool AccessCodeHandedOut => accessCode != 0;

        /// <summary>The station of the drive on the bus.</summary>
        public byte DriveStation { get; set; } = 1;

        /// <summary>
        /// A drive object as a 32-bit value; the servo parameters (0x2000 to 0x2FFF) start at 0.
        /// </summary>
        public int DriveObject(ushort index, byte subIndex)
        {
            lock (objects) return objects.TryGetValue(Key(index, subIndex), out byte[] value) ? ToInt(value) : 0;
        }

        public void SetDriveObject(ushort index, byte subIndex, int value)
        {
            lock (objects) objects[Key(index, subIndex)] = new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint Key(ushort index, byte subIndex) => (uint)(index << 8 | subIndex);

        private static int ToInt(byte[] value)
        {
            int number = 0;
            foreach (byte b in value)
                number = number << 8 | b;
            return value.Length == 2 ? (short)number : number;
        }

        protected override byte[] Answer(byte[] body)
        {
            byte[] reply = body.Length > 4 ? AnswerMotion(body.Skip(1).ToArray()) : null;
            return reply == null ? base.Answer(body) : new[] { UnitId }.Concat(reply).ToArray();
        }

        /// <summary>
        /// pdu: 0x42, command, length (2), fields; the reply has the same head; null for a request
        /// of the AH controller stand-in.
        /// </summary>
        private byte[] AnswerMotion(byte[] pdu)
        {
            int Word(int at) => pdu[at] << 8 | pdu[at + 1];
            var data = new List<byte>();
            if (pdu[0] != 0x42)
                return null;
            switch (pdu[1])
            {
                case 0x21 when Word(4) == 0xF004:
                    data.AddRange(new[] { pdu[4], pdu[5], pdu[10], pdu[11] });
                    byte[] value = ReadObject(pdu[6], (ushort)Word(7), pdu[9], out byte status);
                    data.Add(status);
                    data.Add((byte)value.Length);
                    data.AddRange(value);
                    break;
                case 0x22 when Word(6) == 0xF005:
                    var written = new byte[Word(12)];
                    Array.Copy(pdu, 14, written, 0, written.Length);
                    data.Add(WriteObject(Word(4), pdu[8], (ushort)Word(9), pdu[11], written));
                    break;
                case 0x24:
                    State = 0;
                    break;
                case 0x28:
                    if (Word(4) == 0)
                    {
                        accessCode = (accessCode + 0x1111) & 0xFFFF;
                        data.AddRange(new[] { (byte)(accessCode >> 8), (byte)accessCode });
                    }
                    else if (Word(6) == accessCode)
                        accessCode = 0;
                    break;
                case 0x29:
                    data.AddRange(new[] { (byte)(CpuCode >> 8), (byte)CpuCode, Firmware[0], Firmware[1], (byte)(State >> 8), (byte)State });
                    break;
                case 0x2A when Word(6) == 0x1060:
                    data.AddRange(new[] { pdu[4], pdu[5], pdu[6], pdu[7] });
                    data.AddRange(FirmwareVersionItem);
                    break;
                default:
                    return null;
            }
            var reply = new List<byte> { 0x42, pdu[1], (byte)(data.Count >> 8), (byte)data.Count };
            reply.AddRange(data);
            return reply.ToArray();
        }

        /// <summary>
        /// Status 0 with the value, 1 (timeout) when no drive has that station, 3 for an unknown object.
        /// </summary>
        private byte[] ReadObject(byte drive, ushort index, byte subIndex, out byte status)
        {
            status = drive != DriveStation ? (byte)1 : (byte)0;
            lock (objects)
            {
                if (status == 0 && objects.TryGetValue(Key(index, subIndex), out byte[] value))
                    return value;
                if (status == 0 && index >= 0x2000 && index < 0x3000)
                    return new byte[4];
            }
            if (status == 0)
                status = 3;
            return new byte[0];
        }

        /// <summary>
        /// Status 0 when written; 1 when no drive has that station, 2 without the access code handed out.
        /// </summary>
        private byte WriteObject(int code, byte drive, ushort index, byte subIndex, byte[] value)
        {
            if (drive != DriveStation)
                return 1;
            if (code != accessCode || accessCode == 0)
                return 2;
            lock (objects)
                objects[Key(index, subIndex)] = value;
            return 0;
        }
    }
}
