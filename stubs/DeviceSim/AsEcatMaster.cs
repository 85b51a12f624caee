// Stand-in for an AS controller that is master of an EtherCAT bus, as the EtherCAT configuration
// scans it: the scan area (4253/4254 on the CPU, bid 1 sid 0, area 256) is byte-addressed; writing
// 1 at byte 0 scans the bus, which leaves the state word at byte 2 at 0, the node count at bytes
// 4..7 and a 48-byte record per node from byte 8 (little-endian fields: id, ports A-D, auto-increment
// address, DC support, vendor, product code, revision, serial number, station and alias address,
// AL status and code). Everything else is the AS controller stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeviceSim
{
    public class AsEcatMaster : AsStation
    {
        private const int ScanArea = 256;
        private byte[] area = new byte[8];

        public AsEcatMaster(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>The devices on the bus, in wiring order.</summary>
        public List<(uint VendorId, uint ProductCode, uint RevisionNo)> Bus { get; } = new List<(uint, uint, uint)>();

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length < 17 || body[1] != 0x42 || (body[2] != 0x53 && body[2] != 0x54))
                return base.Answer(body);
            byte[] f = body.Skip(5).ToArray();
            if (Word(f, 0) != 1 || Word(f, 2) != 0 || Word(f, 4) != ScanArea)
                return base.Answer(body);
            int address = (Word(f, 6) << 16) | Word(f, 8), count = Word(f, 10);
            byte[] data;
            lock (Bus)
            {
                if (body[2] == 0x53)
                {
                    if (address + 2 * count > area.Length)
                        Array.Resize(ref area, address + 2 * count);
                    Array.Copy(f, 12, area, address, 2 * count);
                    if (address == 0 && Word(f, 12) == 1)
                        area = Scan();
                    data = new byte[0];
                }
                else
                {
                    data = new byte[2 + 2 * count]; // word count, then the words
                    data[0] = (byte)(count >> 8);
                    data[1] = (byte)count;
                    Array.Copy(area, address, data, 2, Math.Max(0, Math.Min(2 * count, area.Length - address)));
                }
            }
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = body[2];
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            Array.Copy(data, 0, reply, 5, data.Length);
            return reply;
        }

        private byte[] Scan()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((ushort)0);
            w.Write((ushort)0); // state: done
            w.Write((uint)Bus.Count);
            for (int i = 0; i < Bus.Count; i++)
            {
                w.Write((uint)i);
                w.Write(i == 0 ? 0xFFFFu : (uint)(i - 1)); // port A: the node before it (the master for the first)
                w.Write(i + 1 < Bus.Count ? (uint)(i + 1) : 0xFFFFFFFFu); // port B: the next node
                w.Write(0xFFFFFFFFu);
                w.Write(0xFFFFFFFFu);
                w.Write((ushort)(0x10000 - i));
                w.Write((ushort)0);
                w.Write(Bus[i].VendorId);
                w.Write(Bus[i].ProductCode);
                w.Write(Bus[i].RevisionNo);
                w.Write(0u);
                w.Write((ushort)(1001 + i));
                w.Write((ushort)0);
                w.Write((ushort)1); // AL status: Init
                w.Write((ushort)0);
            }
            return ms.ToArray();
        }

        private static int Word(byte[] data, int offset) => data.Length < offset + 2 ? 0 : (data[offset] << 8) | data[offset + 1];
    }
}
