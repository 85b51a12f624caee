// Stand-in for an AS series controller with its racks and modules, as the hardware configuration
// sees it over protocol 0x42: 4252 reads the installed modules (0000 the module amounts of the CPU
// rack and of each remote rack, 0001 the module records of a rack from a slot with its power
// module, 0002 the I/O configuration checksum and size, 0003 a module's configuration words);
// 4221 reads words of the device memory and 4222 writes them under the access code (the AH stand-in's write without its area word); 4203 writes bit devices (address, bit count, byte count,
// the bits low bit first) and 4201 reads them back (address, bit count: the byte count, the bits); 4253/4254 write and read a module's memory areas (CR); 4257 writes the same areas (and 0006 the I/O table code) and 4258 reads back what was written.
// The machine code, system data, access code and memory writes are those of the AH stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeviceSim
{
    public class AsStation : AhStation
    {
        private readonly object sync = new object();
        private Station written = new Station();

        public AsStation(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>The installed modules; rack 1 is the CPU rack, 2.. the remote racks.</summary>
        public Station Installed { get; } = new Station();

        /// <summary>The station last written by 4257.</summary>
        public Station Written { get { lock (sync) return written; } }

        public class Station
        {
            public ushort ConfigChecksum, ConfigQuantity, ConfigurationWay;
            public uint IoTableCode;
            public SortedDictionary<int, Rack> Racks { get; } = new SortedDictionary<int, Rack>();
        }

        public class Rack
        {
            public ushort Power { get; set; }
            public List<Module> Modules { get; } = new List<Module>();
        }

        public class Module
        {
            /// <summary>The module record: id, version, device ranges (20 bytes as written), then status and error code (24 as installed).</summary>
            public byte[] Record { get; set; } = new byte[20];
            public ushort ConfigChecksum { get; set; }
            public ushort[] ConfigData { get; set; } = new ushort[0];
        }

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length >= 13 && body[1] == 0x42 && body[2] == 0x22) // access code, address (4), word count, words: into area 0, where 4221 reads
                return base.Answer(body.Take(7).Concat(new byte[2]).Concat(body.Skip(7)).ToArray());
            if (body.Length >= 5 && body[1] == 0x42 && (body[2] == 0x01 || body[2] == 0x03))
                return Reply(body[2], BitDevices(body[2], body.Skip(5).ToArray()));
            if (body.Length < 7 || body[1] != 0x42 || (body[2] != 0x21 && body[2] != 0x52 && body[2] != 0x53 && body[2] != 0x54 && body[2] != 0x57 && body[2] != 0x58))
                return base.Answer(body);
            byte command = body[2];
            byte[] f = body.Skip(5).ToArray();
            byte[] data;
            if (command == 0x53 || command == 0x54)
                data = ModuleMemory(command, f);
            else if (command == 0x21) // address (4), word count (2): words of the device memory (area 0)
                data = Enumerable.Range(0, Word(f, 4)).SelectMany(i => W(this[0, ((Word(f, 0) << 16) | Word(f, 2)) + i])).ToArray();
            else
            {
                lock (sync)
                {
                    if (command == 0x57 && Word(f, 0) == 0x0000)
                        written = new Station { IoTableCode = written.IoTableCode }; // the code is sent (0006) before the layout
                    data = command == 0x57 ? Write(written, f) : Read(command == 0x52 ? Installed : written, f);
                }
            }
            return Reply(command, data);
        }

        private byte[] Reply(byte command, byte[] data)
        {
            if (data == null)
                return new byte[] { UnitId, 0xC2, command, 0x72, 0x02 };
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = command;
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            Array.Copy(data, 0, reply, 5, data.Length);
            return reply;
        }

        /// <summary>The bit devices written by 4203, by their bit address.</summary>
        public Dictionary<uint, bool> Bits { get; } = new Dictionary<uint, bool>();

        private byte[] BitDevices(byte command, byte[] f)
        {
            uint address = (uint)((Word(f, 0) << 16) | Word(f, 2));
            int count = Word(f, 4);
            lock (sync)
            {
                if (command == 0x03)
                {
                    for (int i = 0; i < count && 8 + i / 8 < f.Length; i++)
                        Bits[address + (uint)i] = (f[8 + i / 8] >> (i % 8) & 1) != 0;
                    return new byte[0];
                }
                var bytes = new byte[(count + 7) / 8];
                for (int i = 0; i < count; i++)
                    if (Bits.TryGetValue(address + (uint)i, out bool on) && on)
                        bytes[i / 8] |= (byte)(1 << (i % 8));
                return W(bytes.Length).Concat(bytes).ToArray();
            }
        }

        /// <summary>The memory areas (CR) of the modules: (bid, sid, area, address) to word; unwritten words read 0.</summary>
        public Dictionary<Tuple<int, int, int, int>, ushort> ModuleWords { get; } = new Dictionary<Tuple<int, int, int, int>, ushort>();

        /// <summary>4253 writes and 4254 reads words of a module's area: bid, sid, area (2 each), address (4), word count (2), then the words written.</summary>
        private byte[] ModuleMemory(byte command, byte[] f)
        {
            int bid = Word(f, 0), sid = Word(f, 2), area = Word(f, 4), address = (Word(f, 6) << 16) | Word(f, 8), count = Word(f, 10);
            lock (sync)
            {
                if (command == 0x53)
                {
                    for (int i = 0; i < count; i++)
                        ModuleWords[Tuple.Create(bid, sid, area, address + i)] = (ushort)Word(f, 12 + 2 * i);
                    return new byte[0];
                }
                var o = new List<byte>(W(count));
                for (int i = 0; i < count; i++)
                    o.AddRange(W(ModuleWords.TryGetValue(Tuple.Create(bid, sid, area, address + i), out ushort word) ? word : 0));
                return o.ToArray();
            }
        }

        /// <summary>The reply data of a read, null for an area or module that is not there.</summary>
        private static byte[] Read(Station s, byte[] f)
        {
            var o = new List<byte>();
            switch (Word(f, 0))
            {
                case 0x0000:
                    o.AddRange(W(Modules(s, 1).Count));
                    for (int bid = 2; bid <= (s.Racks.Count == 0 ? 1 : s.Racks.Keys.Max()); bid++)
                        o.Add((byte)Modules(s, bid).Count);
                    return o.ToArray();
                case 0x0001:
                    if (!s.Racks.TryGetValue(Word(f, 2), out var rack) || Word(f, 4) < First(Word(f, 2)) || Word(f, 4) - First(Word(f, 2)) + Word(f, 6) > rack.Modules.Count)
                        return null;
                    o.AddRange(W(rack.Power));
                    foreach (var module in rack.Modules.Skip(Word(f, 4) - First(Word(f, 2))).Take(Word(f, 6)))
                        o.AddRange(module.Record);
                    return o.ToArray();
                case 0x0002:
                    return W(s.ConfigChecksum).Concat(W(s.ConfigQuantity)).ToArray();
                case 0x0003:
                    var m = Find(s, Word(f, 2), Word(f, 4));
                    if (m == null)
                        return null;
                    o.AddRange(W(m.ConfigData.Length));
                    o.AddRange(W(m.ConfigChecksum));
                    foreach (var word in m.ConfigData)
                        o.AddRange(W(word));
                    return o.ToArray();
                case 0x0006:
                    return W((int)(s.IoTableCode >> 16)).Concat(W((int)s.IoTableCode)).ToArray();
                case 0x0007:
                    return W(s.ConfigurationWay);
                default:
                    return null;
            }
        }

        /// <summary>Takes a write into the station; the reply data, null for a write that does not fit.</summary>
        private static byte[] Write(Station s, byte[] f)
        {
            switch (Word(f, 0))
            {
                case 0x0000: // CPU module amount, then one byte per remote rack
                    Resize(s, 1, Word(f, 2));
                    for (int i = 4; i < f.Length; i++)
                        Resize(s, i - 2, f[i]);
                    return new byte[0];
                case 0x0001: // bid, sid, power, amount, records
                    if (!s.Racks.TryGetValue(Word(f, 2), out var rack) || Word(f, 4) < First(Word(f, 2)) || Word(f, 4) - First(Word(f, 2)) + Word(f, 8) > rack.Modules.Count || f.Length < 10 + 20 * Word(f, 8))
                        return null;
                    rack.Power = (ushort)Word(f, 6);
                    for (int i = 0; i < Word(f, 8); i++)
                        rack.Modules[Word(f, 4) - First(Word(f, 2)) + i].Record = f.Skip(10 + 20 * i).Take(20).ToArray();
                    return new byte[0];
                case 0x0002:
                    s.ConfigChecksum = (ushort)Word(f, 2);
                    s.ConfigQuantity = (ushort)Word(f, 4);
                    return new byte[0];
                case 0x0003: // bid, sid, word count, checksum, words
                    var m = Find(s, Word(f, 2), Word(f, 4));
                    if (m == null || f.Length < 10 + 2 * Word(f, 6))
                        return null;
                    m.ConfigChecksum = (ushort)Word(f, 8);
                    m.ConfigData = Enumerable.Range(0, Word(f, 6)).Select(i => (ushort)Word(f, 10 + 2 * i)).ToArray();
                    return new byte[0];
                case 0x0006:
                    s.IoTableCode = (uint)((Word(f, 2) << 16) | Word(f, 4));
                    return new byte[0];
                case 0x0100: // the table is in flash: status 1
                    return W(1);
                default:
                    return null;
            }
        }

        private static List<Module> Modules(Station s, int bid) => s.Racks.TryGetValue(bid, out var rack) ? rack.Modules : new List<Module>();

        private static Module Find(Station s, int bid, int sid)
        {
            var modules = Modules(s, bid);
            return sid >= First(bid) && sid - First(bid) < modules.Count ? modules[sid - First(bid)] : null;
        }

        /// <summary>The slot of the first module: 1 beside the CPU (slot 0), 0 on a remote rack.</summary>
        private static int First(int bid) => bid == 1 ? 1 : 0;

        private static void Resize(Station s, int bid, int amount)
        {
            if (!s.Racks.TryGetValue(bid, out var rack))
                s.Racks[bid] = rack = new Rack();
            while (rack.Modules.Count < amount)
                rack.Modules.Add(new Module());
        }

        private static byte[] W(int value) => new[] { (byte)(value >> 8), (byte)value };

        private static int Word(byte[] data, int offset) => data.Length < offset + 2 ? 0 : (data[offset] << 8) | data[offset + 1];
    }
}
