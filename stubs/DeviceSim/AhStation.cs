// Stand-in for an AH series controller with its racks and modules: the AH controller stand-in
// that also answers the station requests of the hardware configuration. 0x67 (second protocol)
// gives the CPU code; 4229 the system data (CPU code, firmware, state); 4252 (auto detection) and
// 4255 the installed racks and modules; 4257 takes a downloaded I/O table (head, racks, slot
// configurations, I/O mappings; 0100 checks it in) and 4258 reads it back; 4228 hands out and takes
// back the write access code; 4222 writes words of a memory area under that code (else exception
// 0x7203); 4224 sets the operation state; 4212 writes the bytes of a program type (1024 ENI,
// 1025 EtherCAT parameters, 1026 EtherCAT project) into the link buffer under that code, type 0003
// puts the buffer in the flash, type 0002 reports the words it restored; 4211 reads a program back (type, byte count, the bytes).
// Other requests go to the AH controller stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeviceSim
{
    public class AhStation : AhDevice
    {
        private readonly object sync = new object();
        private IoTable table = new IoTable();
        private IoTable staged;
        private int accessCode;
        private readonly Dictionary<int, byte[]> programs = new Dictionary<int, byte[]>();
        private int linkType;
        private byte[] link = new byte[0];
        private int restored;

        public AhStation(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        public ushort CpuCode { get; set; } = 0xE00A;

        public ushort Firmware { get; set; } = 0x0200;

        /// <summary>0 stopped, 1 running.</summary>
        public ushort State { get; set; }

        /// <summary>The installed racks, main rack first.</summary>
        public List<Rack> Racks { get; } = new List<Rack>();

        /// <summary>The I/O table code of the last I/O table checked in.</summary>
        public uint IoTableCode { get { lock (sync) return table.Code; } }

        /// <summary>The program of that type as the flash holds it (empty when none was written).</summary>
        public byte[] Program(int type)
        {
            lock (sync)
                return programs.TryGetValue(type, out var bytes) ? (byte[])bytes.Clone() : new byte[0];
        }

        public class Rack
        {
            public ushort RackNo { get; set; }
            public ushort RackId { get; set; }
            public ushort Power { get; set; }
            public List<Slot> Slots { get; } = new List<Slot>();
        }

        public class Slot
        {
            public byte Sid { get; set; }
            public ushort ModuleId { get; set; }
            public ushort Version { get; set; }
            public ushort Status { get; set; }
            public ushort ErrorCode { get; set; }
        }

        private class IoTable
        {
            public ushort Checksum, ConfigChecksum, ConfigQuantity, MappingChecksum, MappingQuantity;
            public uint Code;
            public readonly SortedDictionary<int, byte[]> Racks = new SortedDictionary<int, byte[]>();
            public readonly Dictionary<(int, int), byte[]> Configs = new Dictionary<(int, int), byte[]>();
            public readonly List<byte[]> Mappings = new List<byte[]>();
        }

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length >= 2 && body[1] == 0x67)
                return new byte[] { UnitId, 0x67, 2, (byte)(CpuCode >> 8), (byte)CpuCode };
            if (body.Length < 5 || body[1] != 0x42)
                return base.Answer(body);
            byte command = body[2];
            byte[] fields = body.Skip(5).ToArray();
            byte[] data;
            lock (sync)
                data = Station(command, fields);
            if (data == null)
                return base.Answer(body);
            if (data.Length == 2 && data[0] == 0xFF)
                return new byte[] { UnitId, 0xC2, command, 0x72, data[1] };
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = command;
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            Array.Copy(data, 0, reply, 5, data.Length);
            return reply;
        }

        /// <summary>The reply data; null for a request of the AH controller stand-in.</summary>
        private byte[] Station(byte command, byte[] f)
        {
            var o = new MemoryStream();
            switch (command)
            {
                case 0x29:
                    var system = new byte[142];
                    Put(system, 0, CpuCode);
                    Put(system, 2, Firmware);
                    Put(system, 4, State);
                    return system;
                case 0x52: // mode 0 starts the detection, mode 1 polls it: done, with the racks
                    if (Word(f, 0) == 0)
                        return new byte[4];
                    Write(o, 1, Racks.Count);
                    WriteRacks(o);
                    return o.ToArray();
                case 0x55:
                    Write(o, Racks.Count, 0);
                    WriteRacks(o);
                    return o.ToArray();
                case 0x28: // action 0 hands out the access code, 1 takes it back
                    if (Word(f, 0) == 0)
                    {
                        accessCode = accessCode % 0xFFFF + 1;
                        Write(o, accessCode);
                    }
                    else if (Word(f, 2) == accessCode)
                        accessCode = 0;
                    return o.ToArray();
                case 0x22: // access code, area, address, count, words
                    if (accessCode == 0 || Word(f, 0) != accessCode)
                        return new byte[] { 0xFF, 0x03 };
                    for (int i = 10; i + 1 < f.Length; i += 2)
                        this[Word(f, 2), Long(f, 4) + (i - 10) / 2] = (ushort)Word(f, i);
                    return o.ToArray();
                case 0x12: // access code, program type, first byte, byte count, bytes
                    if (accessCode == 0 || Word(f, 0) != accessCode)
                        return new byte[] { 0xFF, 0x03 };
                    return WriteProgram(Word(f, 2), Long(f, 4), f.Skip(10).ToArray(), o);
                case 0x11: // program type, first byte, byte count
                    programs.TryGetValue(Word(f, 0), out var program);
                    var read = new byte[Word(f, 6)];
                    if (program != null && Long(f, 2) < program.Length)
                        Array.Copy(program, Long(f, 2), read, 0, Math.Min(read.Length, program.Length - Long(f, 2)));
                    Write(o, Word(f, 0), read.Length);
                    o.Write(read, 0, read.Length);
                    return o.ToArray();
                case 0x24: // operation state, rack, slot: RUN 1, STOP 2
                    State = (ushort)(Word(f, 0) == 1 ? 1 : 0);
                    return o.ToArray();
                case 0x57:
                    return Download(Word(f, 0), f, o);
                case 0x58:
                    return Upload(Word(f, 0), f, o);
                default:
                    return null;
            }
        }

        private byte[] WriteProgram(int type, int begin, byte[] bytes, MemoryStream o)
        {
            switch (type)
            {
                case 0x0003: // the link buffer goes to the flash
                    programs[linkType] = link;
                    restored = link.Length;
                    link = new byte[0];
                    break;
                case 0x0002: // the words restored
                    Write(o, (restored + 1) / 2 >> 16, (restored + 1) / 2);
                    break;
                default:
                    if (begin == 0 || type != linkType)
                        link = new byte[0];
                    linkType = type;
                    if (link.Length < begin + bytes.Length)
                        Array.Resize(ref link, begin + bytes.Length);
                    Array.Copy(bytes, 0, link, begin, bytes.Length);
                    break;
            }
            return o.ToArray();
        }

        private byte[] Download(int area, byte[] f, MemoryStream o)
        {
            if (area == 0x0000)
                staged = new IoTable { Checksum = (ushort)Word(f, 2), Code = (uint)Long(f, 6) };
            else if (staged == null)
                return new byte[] { 0xFF, 0x04 };
            switch (area)
            {
                case 0x0001: // rack no, rack id, power, slot records
                    staged.Racks[staged.Racks.Count + 1] = f.Skip(2).ToArray();
                    break;
                case 0x0002:
                    staged.ConfigChecksum = (ushort)Word(f, 2);
                    staged.ConfigQuantity = (ushort)Word(f, 4);
                    break;
                case 0x0003: // bid, sid, word count, checksum, words
                    staged.Configs[(Word(f, 2), Word(f, 4))] = f.Skip(6).ToArray();
                    break;
                case 0x0004:
                    staged.MappingChecksum = (ushort)Word(f, 2);
                    staged.MappingQuantity = (ushort)Word(f, 4);
                    break;
                case 0x0005: // bid, sid, count, (MS, D) pairs
                    staged.Mappings.Add(f.Skip(2).ToArray());
                    break;
                case 0x0100: // check the table in
                    table = staged;
                    staged = null;
                    Write(o, 1);
                    break;
            }
            return o.ToArray();
        }

        private byte[] Upload(int area, byte[] f, MemoryStream o)
        {
            switch (area)
            {
                case 0x0000:
                    Write(o, table.Checksum);
                    Write(o, (int)(table.Code >> 16), (int)(table.Code & 0xFFFF), table.Racks.Count);
                    break;
                case 0x0001:
                    if (!table.Racks.TryGetValue(Word(f, 2), out var rack))
                        return new byte[] { 0xFF, 0x05 };
                    o.Write(rack, 0, rack.Length);
                    break;
                case 0x0002:
                    Write(o, table.ConfigChecksum, table.ConfigQuantity);
                    break;
                case 0x0003:
                    if (!table.Configs.TryGetValue((Word(f, 2), Word(f, 4)), out var config))
                        config = new byte[4];
                    o.Write(config, 0, config.Length);
                    break;
                case 0x0004:
                    Write(o, table.MappingChecksum, table.MappingQuantity);
                    break;
                case 0x0005:
                    int index = Word(f, 2);
                    if (index >= table.Mappings.Count)
                        return new byte[] { 0xFF, 0x05 };
                    o.Write(table.Mappings[index], 0, table.Mappings[index].Length);
                    break;
            }
            return o.ToArray();
        }

        /// <summary>Each rack: number, id, power; each slot: rack, slot, module, version, state, error.</summary>
        private void WriteRacks(MemoryStream o)
        {
            for (int bid = 0; bid < Racks.Count; bid++)
            {
                var rack = Racks[bid];
                Write(o, rack.RackNo, rack.RackId, rack.Power);
                foreach (var slot in rack.Slots)
                {
                    o.WriteByte((byte)(bid + 1));
                    o.WriteByte(slot.Sid);
                    Write(o, slot.ModuleId, slot.Version, slot.Status, slot.ErrorCode);
                }
            }
        }

        private static void Write(MemoryStream o, params int[] words)
        {
            foreach (int word in words)
            {
                o.WriteByte((byte)(word >> 8));
                o.WriteByte((byte)word);
            }
        }

        private static void Put(byte[] data, int offset, ushort value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }

        private static int Word(byte[] data, int offset) => data.Length < offset + 2 ? 0 : (data[offset] << 8) | data[offset + 1];

        private static int Long(byte[] data, int offset) => (Word(data, offset) << 16) | Word(data, offset + 2);
    }
}
