// Stand-in for an AS series controller as the AS communication manager monitors it: 4202 reads
// registers named in text ("D100,2;" = two words from D100), each answered by a record of the
// word count (word, high byte first) and the value (4 bytes, low word first, low byte first);
// 4204 writes them ("D100,1,0x1234;", "D100,2,0x5678,0x1234;" = words in register order);
// 4241 forces coils: each request is kept as sent and answered with success.
// Other requests go to the AS station stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSim
{
    public class AsMonitorController : AsStation
    {
        private readonly Dictionary<(string, int), ushort> registers = new Dictionary<(string, int), ushort>();

        public AsMonitorController(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>A word register by name, e.g. "D100".</summary>
        public ushort this[string register]
        {
            get { lock (registers) return registers.TryGetValue(Key(register, 0), out var value) ? value : (ushort)0; }
            set { lock (registers) registers[Key(register, 0)] = value; }
        }

        /// <summary>The coil force requests (4241) taken, their data as sent.</summary>
        public List<byte[]> ForceRequests { get; } = new List<byte[]>();

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length >= 5 && body[1] == 0x42 && body[2] == 0x41)
            {
                lock (ForceRequests)
                    ForceRequests.Add(body.Skip(5).ToArray());
                return new byte[] { UnitId, 0x42, 0x41, 0x00, 0x00 };
            }
            if (body.Length < 5 || body[1] != 0x42 || (body[2] != 0x02 && body[2] != 0x04))
                return base.Answer(body);
            var items = Encoding.ASCII.GetString(body, 5, body.Length - 5)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.Split(','))
                .ToList();
            var data = new MemoryStream();
            lock (registers)
            {
                foreach (var item in items)
                {
                    int count = int.Parse(item[1]);
                    if (body[2] == 0x04)
                    {
                        for (int i = 0; i < count && i + 2 < item.Length; i++)
                            registers[Key(item[0], i)] = Convert.ToUInt16(item[i + 2].Trim(), 16);
                        continue;
                    }
                    data.WriteByte((byte)(count >> 8));
                    data.WriteByte((byte)count);
                    var value = new byte[4];
                    for (int i = 0; i < count && i < 2; i++)
                    {
                        registers.TryGetValue(Key(item[0], i), out var word);
                        value[2 * i] = (byte)word;
                        value[2 * i + 1] = (byte)(word >> 8);
                    }
                    data.Write(value, 0, value.Length);
                }
            }
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = body[2];
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            Array.Copy(data.ToArray(), 0, reply, 5, data.Length);
            return reply;
        }

        /// <summary>The register's area letters and the number offset by words.</summary>
        private static (string, int) Key(string register, int offset)
        {
            var name = register.Trim().ToUpperInvariant();
            int digits = name.IndexOfAny("0123456789".ToCharArray());
            return (name.Substring(0, digits), int.Parse(name.Substring(digits)) + offset);
        }
    }
}
