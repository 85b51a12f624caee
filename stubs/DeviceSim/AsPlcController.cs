// Stand-in for an AS controller as the PLC functions of the main application reach it, beside the
// monitor and station requests: read device identification (0x2B / 0x0E) from its identification
// objects; 4231 reads the real-time clock (year, month, date, hour, minute, second, weekday, BCD)
// and 4232 sets it from the seven bytes sent; 4229 (system data) also carries the password lock (55);
// 42E2 reads the MAC address; 4221 of area FFFF reads the PLC label; 422C resets the controller,
// refused while it runs (exception 0x7408); 4271 sets the password (retry status, retry times, 0,
// length 16, the password), 4273 cancels it when the password sent matches (else exception 0x7208); 4275 sets
// the PLC ID (16 bytes, zero-padded), 4276 cancels it and 4277 checks it, each refused (exception
// 0x7208) when the ID sent is not the one set; the error log: its amount in
// the system data (60, low byte first) and 4226 type 0 reads its entries (a count word, then 12
// bytes each: rack, slot, module id and error code low byte first, BCD date and time). For the
// parameter backup download: coil 16599 (read 0x01, write 0x05) is the run state; 0x47 01 14 reads
// the device status (first word: bit 7 backup supported, bit 6 password set); 0x47 01 17 writes the
// backup file from a byte address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSim
{
    public class AsPlcController : AsMonitorController
    {
        private readonly object sync = new object();
        private byte[] clock = new byte[7];
        private string password;
        private string plcId;

        /// <summary>The resets the controller took (422C).</summary>
        public int Resets { get; private set; }

        /// <summary>The password set on the controller, null when none.</summary>
        public string Password { get { lock (sync) return password; } }

        /// <summary>The PLC ID set on the controller, null when none.</summary>
        public string PlcId { get { lock (sync) return plcId; } }

        public string Label { get; set; } = string.Empty;

        /// <summary>The parameter backup file as written by 0x47 01 17.</summary>
        public byte[] BackupFile { get { lock (sync) return backup.ToArray(); } }

        private readonly List<byte> backup = new List<byte>();
        private const int RunCoil = 16599;

        /// <summary>The error log entries, 12 bytes each as 4226 reads them.</summary>
        public List<byte[]> ErrorLog { get; } = new List<byte[]>();

        public byte[] Mac { get; set; } = new byte[6];

        public AsPlcController(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>The identification objects (id -> text) that 0x2B / 0x0E reads, e.g. 1 = product code.</summary>
        public Dictionary<byte, string> Identification { get; } = new Dictionary<byte, string>();

        /// <summary>The clock as the controller keeps it: year, month, date, hour, minute, second, weekday (BCD).</summary>
        public byte[] Clock
        {
            get { lock (sync) return (byte[])clock.Clone(); }
            set { lock (sync) clock = (byte[])value.Clone(); }
        }

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length >= 5 && body[1] == 0x2B && body[2] == 0x0E)
                return Identify(body);
            if (body.Length >= 6 && body[1] == 0x01 && ((body[2] << 8) | body[3]) == RunCoil)
                return new byte[] { UnitId, 0x01, 0x01, (byte)(State == 1 ? 1 : 0) };
            if (body.Length >= 6 && body[1] == 0x05 && ((body[2] << 8) | body[3]) == RunCoil)
            {
                State = (ushort)(body[4] == 0xFF ? 1 : 0);
                return body;
            }
            if (body.Length >= 8 && body[1] == 0x47 && body[2] == 0x01 && body[3] == 0x14)
            {
                int count = (body[6] << 8) | body[7];
                var status = new byte[6 + count];
                Array.Copy(body, status, 4);
                status[4] = (byte)(count >> 8);
                status[5] = (byte)count;
                status[7] = (byte)(0x80 | (Password != null ? 0x40 : 0));
                return status;
            }
            if (body.Length >= 10 && body[1] == 0x47 && body[2] == 0x01 && body[3] == 0x17)
            {
                int address = (body[6] << 24) | (body[7] << 16) | (body[8] << 8) | body[9], count = body.Length - 10;
                lock (sync)
                {
                    while (backup.Count < address + count)
                        backup.Add(0);
                    for (int i = 0; i < count; i++)
                        backup[address + i] = body[10 + i];
                }
                return new byte[] { UnitId, 0x47, 0x01, 0x17, 0x00, 0x02, (byte)(count >> 8), (byte)count };
            }
            if (body.Length < 5 || body[1] != 0x42)
                return base.Answer(body);
            switch (body[2])
            {
                case 0x31:
                    return Reply(body[2], Clock);
                case 0x32:
                    Clock = body.Skip(5).Take(7).ToArray();
                    return Reply(body[2], new byte[0]);
                case 0x29: // the system data, with the password lock (55) and the error log amount (60) in it
                    var system = base.Answer(body);
                    if (system[1] == 0x42 && system.Length >= 5 + 56)
                        lock (sync)
                        {
                            system[5 + 55] = (byte)(password == null ? 0x00 : 0x10);
                            system[5 + 60] = (byte)ErrorLog.Count;
                        }
                    return system;
                case 0x26 when body.Length >= 7: // flags, type, FFFF, count
                    var log = new List<byte> { 0, 0 };
                    if (body[6] == 0x00)
                        lock (sync)
                        {
                            log[1] = (byte)ErrorLog.Count;
                            ErrorLog.ForEach(log.AddRange);
                        }
                    return Reply(body[2], log.ToArray());
                case 0xE2:
                    return Reply(body[2], Mac);
                case 0x21 when body.Length >= 13 && body[5] == 0xFF && body[6] == 0xFF: // area, word (4), words: area, words, text
                    int words = (body[11] << 8) | body[12];
                    var text = new byte[4 + words * 2];
                    text[0] = 0xFF; text[1] = 0xFF; text[2] = (byte)(words >> 8); text[3] = (byte)words;
                    var label = Encoding.ASCII.GetBytes(Label);
                    Array.Copy(label, 0, text, 4, Math.Min(label.Length, words * 2));
                    return Reply(body[2], text);
                case 0x2C:
                    if (State == 1)
                        return new byte[] { UnitId, 0xC2, body[2], 0x74, 0x08 };
                    lock (sync)
                        Resets++;
                    return Reply(body[2], new byte[0]);
                case 0x71:
                    lock (sync)
                        password = Encoding.ASCII.GetString(body, 9, body.Length - 9).TrimEnd('\0');
                    return Reply(body[2], new byte[0]);
                case 0x73:
                    lock (sync)
                    {
                        if (password != Encoding.ASCII.GetString(body, 5, body.Length - 5).TrimEnd('\0'))
                            return new byte[] { UnitId, 0xC2, body[2], 0x72, 0x08 };
                        password = null;
                    }
                    return Reply(body[2], new byte[0]);
                case 0x75:
                case 0x76:
                case 0x77:
                    lock (sync)
                    {
                        string id = Encoding.ASCII.GetString(body, 5, body.Length - 5).TrimEnd('\0');
                        if (body[2] != 0x75 && plcId != id)
                            return new byte[] { UnitId, 0xC2, body[2], 0x72, 0x08 };
                        plcId = body[2] == 0x75 ? id : body[2] == 0x76 ? null : plcId;
                    }
                    return Reply(body[2], new byte[0]);
                default:
                    return base.Answer(body);
            }
        }

        /// <summary>body: unit, 0x2B, 0x0E, read code, object id: the objects from that id on (4: that one).</summary>
        private byte[] Identify(byte[] body)
        {
            var objects = new MemoryStream();
            byte count = 0;
            lock (Identification)
            {
                foreach (var item in Identification.Where(i => i.Key >= body[4] && (body[3] != 4 || i.Key == body[4])).OrderBy(i => i.Key))
                {
                    var text = Encoding.ASCII.GetBytes(item.Value);
                    objects.WriteByte(item.Key);
                    objects.WriteByte((byte)text.Length);
                    objects.Write(text, 0, text.Length);
                    count++;
                }
            }
            if (count == 0)
                return new byte[] { UnitId, 0xAB, 0x02 };
            return new byte[] { UnitId, 0x2B, 0x0E, body[3], 0x83, 0x00, 0x00, count }.Concat(objects.ToArray()).ToArray();
        }
    }
}
