// Stand-in for an AS controller that takes the module settings of the AS communication manager (065's module-setting
// download and upload) in the layout of its requests, packed in the machine's order (low byte first), each amount,
// CPU and module number one byte: 4257 writes the I/O table code (area 0006), the table header (0000: CPU module
// amount, 15 remote module amounts), a rack's table data (0001: cpu, module, power module (2), amount, 20-byte
// module records), a module's settings (0003: cpu, module, word count (2), the settings, CRC (2)), the settings
// header (0002: checksum (2), module quantity (2)), and answers the status query (0100: 1 once the table is taken);
// 4258 reads them back. Each reply repeats the area code. Other requests go to the controller stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceSim
{
    public class AsModuleSettingController : AsModuleCrController
    {
        private byte[] tableCode = new byte[4], header = new byte[16], configHeader = new byte[4];
        private readonly Dictionary<int, byte[]> power = new Dictionary<int, byte[]>();

        public AsModuleSettingController(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        /// <summary>The 20-byte module records written, by (cpu, module).</summary>
        public Dictionary<Tuple<int, int>, byte[]> Records { get; } = new Dictionary<Tuple<int, int>, byte[]>();

        /// <summary>The modules' settings written (without their CRC), by (cpu, module).</summary>
        public Dictionary<Tuple<int, int>, byte[]> Settings { get; } = new Dictionary<Tuple<int, int>, byte[]>();

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length < 7 || body[1] != 0x42 || (body[2] != 0x57 && body[2] != 0x58))
                return base.Answer(body);
            byte[] f = body.Skip(5).ToArray();
            int area = f[0] | f[1] << 8;
            var data = new List<byte> { f[0], f[1] };
            lock (Settings)
            {
                if (body[2] == 0x57)
                {
                    switch (area)
                    {
                        case 0x0006: tableCode = f.Skip(2).Take(4).ToArray(); break;
                        case 0x0000: header = f.Skip(2).Take(16).ToArray(); Records.Clear(); Settings.Clear(); configHeader = null; break;
                        case 0x0001:
                            power[f[2]] = f.Skip(4).Take(2).ToArray();
                            for (int i = 0; i < f[6]; i++)
                                Records[Tuple.Create((int)f[2], f[3] + i)] = f.Skip(7 + 20 * i).Take(20).ToArray();
                            break;
                        case 0x0003: Settings[Tuple.Create((int)f[2], (int)f[3])] = f.Skip(6).Take(2 * (f[4] | f[5] << 8)).ToArray(); break;
                        case 0x0002: configHeader = f.Skip(2).Take(4).ToArray(); break;
                        case 0x0100: data.AddRange(new byte[] { (byte)(configHeader != null ? 1 : 0), 0 }); break;
                        default: return base.Answer(body);
                    }
                }
                else
                {
                    switch (area)
                    {
                        case 0x0006: data.AddRange(tableCode); break;
                        case 0x0000: data.AddRange(header); break;
                        case 0x0001:
                            data.AddRange(power.TryGetValue(f[2], out byte[] p) ? p : new byte[2]);
                            for (int i = 0; i < f[4]; i++)
                                data.AddRange(Records.TryGetValue(Tuple.Create((int)f[2], f[3] + i), out byte[] r) ? r : new byte[20]);
                            break;
                        case 0x0003:
                            Settings.TryGetValue(Tuple.Create((int)f[2], (int)f[3]), out byte[] s);
                            s = s ?? new byte[0];
                            data.AddRange(new[] { f[2], f[3], (byte)(s.Length / 2), (byte)(s.Length / 2 >> 8) });
                            data.AddRange(s);
                            break;
                        case 0x0002: data.AddRange(configHeader ?? new byte[4]); break;
                        default: return base.Answer(body);
                    }
                }
            }
            return Reply(body[2], data.ToArray());
        }
    }
}
