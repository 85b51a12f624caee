// Stand-in for a servo drive on its serial ports, as the firmware update tool (RalleTix) talks to
// it. Each port is a pseudo-terminal; its slave is linked from the path given (a "tty" link in a
// folder named after the port's PnP ID, which the WMI stand-in reads). One burst of bytes (ended
// by a short silence) is one message.
// First boot stage (Dfu1 set): the who-are-you command is answered with 'p', other commands and
// frames go unanswered, and the first longer burst is taken as the DFU loader, which runs.
// Running firmware: Modbus RTU frames (0x03 read, 0x10 write, 0x67 series and device ID) on the
// parameters (Pg-ii at g * 0x100 + ii * 2); writing P5-01 = 0x21 (or 0x20) starts the DFU loader.
// SCI boot port: 0x41 is echoed and the boot ROM takes what follows as the DFU loader, which runs
// (the tool closes the port right after sending the loader, which may cut it off unread).
// USB boot port (the boot ROM's bulk pipe, reached through the lmusbdll stand-in): what comes is
// the DFU loader, which runs; no autobaud.
// DFU loader: 4-byte commands (little-endian, then 16-bit arguments) answered from its state;
// SetCommPsw's random array gives the XOR key of the data; Program_Write takes data chunks
// (each acknowledged) until the 0x19 0x76 CRC frame, checked against the chunks received; the
// FPGA zones are kept (decrypted) for Program_Read; Exit returns to the running firmware.
// Mono 6.8's SerialPort.Open fails on a pseudo-terminal, which has no modem lines (ENOTTY when it
// sets DTR): Mono's set_signal is mapped to libptymodem.so (stubs/native/ptymodem) beside this.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceSim
{
    public class SerialDrive : IDisposable
    {
        private const byte Ack = 0xA5;
        private readonly object sync = new object();
        private readonly List<int> fds = new List<int>();
        private readonly Dictionary<int, ushort> parameters = new Dictionary<int, ushort>();
        private volatile bool disposed;
        private bool dfu;
        private bool sciBoot;
        private ushort key;
        private int command;
        private uint writeOffset;
        private List<byte> data;
        private readonly Dictionary<uint, byte> fpga = new Dictionary<uint, byte>();

        static SerialDrive()
        {
            string modem = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libptymodem.so");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", modem, "set_signal");
        }

        public ushort DeviceId { get; set; }
        public bool Dfu1 { get; set; }
        public ushort SeriesId { get; set; }

        /// <param name="usbLink">Path of the link to the drive's USB serial port.</param>
        /// <param name="sciLink">Path of the link to its SCI boot port, or null.</param>
        /// <param name="usbBootLink">Path of the link to its USB boot pipe, or null.</param>
        public SerialDrive(ushort deviceId, ushort seriesId, string usbLink, string sciLink = null, string usbBootLink = null)
        {
            DeviceId = deviceId;
            SeriesId = seriesId;
            parameters[0x0300] = 1;   // P3-00: station 1
            Open(usbLink, false);
            if (sciLink != null)
                Open(sciLink, true);
            if (usbBootLink != null)
                Open(usbBootLink, true, true);
        }

        public ushort this[int address]
        {
            get { lock (sync) return parameters.TryGetValue(address, out ushort v) ? v : (ushort)0; }
            set { lock (sync) parameters[address] = value; }
        }

        /// <summary>The FPGA bytes flashed, from the zone's start.</summary>
        public byte[] Fpga(uint start, int length)
        {
            lock (sync) return Enumerable.Range(0, length).Select(i => fpga.TryGetValue(start + (uint)i, out byte b) ? b : (byte)0xFF).ToArray();
        }

        private void Open(string link, bool sci, bool usbBoot = false)
        {
            int master = posix_openpt(2 | 0x100);   // O_RDWR | O_NOCTTY
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal");
            string slave = Marshal.PtrToStringAnsi(ptsname(master));
            // Held open so that the master stays readable while the tool closes and reopens the port.
            fds.Add(open(slave, 2 | 0x100));
            System.Diagnostics.Process.Start("stty", "-F " + slave + " raw -echo").WaitForExit();
            fds.Add(master);
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.Delete(link);
            System.Diagnostics.Process.Start("ln", string.Format("-s {0} \"{1}\"", slave, link)).WaitForExit();
            new Thread(() => Serve(master, sci, usbBoot)) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            disposed = true;
            foreach (int fd in fds)
                close(fd);
        }

        private void Serve(int fd, bool sci, bool usbBoot)
        {
            byte[] buffer = new byte[4096];
            while (!disposed)
            {
                List<byte> message = new List<byte>();
                while (Poll(fd, message.Count == 0 ? 200 : 30))
                {
                    int n = read(fd, buffer, buffer.Length);
                    if (n <= 0)
                        break;
                    message.AddRange(buffer.Take(n));
                }
                if (message.Count == 0)
                    continue;
                byte[] answer;
                lock (sync)
                    answer = usbBoot ? UsbBoot() : sci ? Sci(message.ToArray()) : Dfu1 ? FirstStage(message.ToArray()) : dfu || sciBoot ? Loader(message.ToArray()) : Firmware(message.ToArray());
                if (answer != null)
                    write(fd, answer, answer.Length);
            }
        }

        private byte[] Sci(byte[] message)
        {
            if (message.Length != 1 || message[0] != 0x41)
                return null;
            sciBoot = true;
            return message;
        }

        private byte[] UsbBoot()
        {
            sciBoot = true;
            return null;
        }

        private byte[] FirstStage(byte[] m)
        {
            if (m.Length <= 8)
                return m.Length == 4 && BitConverter.ToInt32(m, 0) == 0x00007370 ? new byte[] { 0x70 } : null;
            Dfu1 = false;
            dfu = true;
            return null;
        }

        private byte[] Firmware(byte[] m)
        {
            if (m.Length < 4)
                return null;
            ushort crc = Crc16(m, m.Length - 2);
            if (m[m.Length - 2] != (byte)crc || m[m.Length - 1] != (byte)(crc >> 8) || (m[0] != this[0x0300] && m[0] != 0xFF))
                return null;
            int address = (m[2] << 8) | m[3];
            List<byte> frame = new List<byte> { m[0], m[1] };
            switch (m[1])
            {
                case 0x03:
                    frame.Add((byte)(m[5] * 2));
                    for (int i = 0; i < m[5]; i++)
                        frame.AddRange(new[] { (byte)(this[address + i] >> 8), (byte)this[address + i] });
                    break;
                case 0x67:
                    frame.AddRange(new byte[] { 6, 0, 0, (byte)(SeriesId >> 8), (byte)SeriesId, (byte)(DeviceId >> 8), (byte)DeviceId });
                    break;
                case 0x10:
                    ushort value = (ushort)((m[7] << 8) | m[8]);
                    if (address == 0x0502 && (value == 0x21 || value == 0x20))
                    {
                        dfu = true;   // the drive restarts into its loader and answers nothing
                        return null;
                    }
                    this[address] = value;
                    frame.AddRange(m.Skip(2).Take(4));
                    break;
                default:
                    return null;
            }
            crc = Crc16(frame.ToArray(), frame.Count);
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            return frame.ToArray();
        }

        private byte[] Loader(byte[] m)
        {
            if (data != null)
            {
                if (m.Length >= 4 && m.Length <= 8 && m[0] == 0x19 && m[1] == 0x76)   // E3 adds a 0 (not FPGA), E3L four
                    return Crc(m);
                data.AddRange(m);
                return new[] { Ack };
            }
            if (command == 0x00024341)   // the random array after SetCommPsw
            {
                command = 0;
                int index = (m[22] & 0x1F) * 2;
                key = (ushort)(m[index] | (m[index + 1] << 8));
                return new[] { Ack };
            }
            if (m.Length < 4)
                return null;
            int cmd = BitConverter.ToInt32(m, 0);
            ushort[] args = Enumerable.Range(0, (m.Length - 4) / 2).Select(i => BitConverter.ToUInt16(m, 4 + i * 2)).ToArray();
            switch (cmd)
            {
                case 0x00007517: return new byte[4];                                    // DSP type: 2837x
                case 0x00007370: return new byte[] { 0x02, 0xDF };                      // who are you: DFU loader 2
                case 0x00054341: return new byte[4];                                    // CPU2 health
                case 0x00014341: return BitConverter.GetBytes(0xA2DFA2DF).Concat(BitConverter.GetBytes(DeviceId)).ToArray();
                case 0x00084341: return new byte[] { 1, 0 };                            // DFU2 version
                case 0x000B4341: return BitConverter.GetBytes(SeriesId);
                case 0x000A4341: return new byte[] { 1, 0 };                            // FPGA type
                case 0x00024341:                                                         // SetCommPsw
                case 0x00034341:                                                         // CPU1
                case 0x00074341:                                                         // FPGA
                case 0x00094341:                                                         // CPU2 loader
                    command = cmd;
                    if (cmd == 0x00094341)
                        data = new List<byte>();
                    return new[] { Ack };
                case 0x00064341:                                                         // CPU2
                    command = cmd;
                    data = new List<byte>();
                    return new[] { Ack, Ack };
                case 0x00055139: return new[] { Ack, Ack };                             // erase
                case 0x00045139:                                                         // write
                    writeOffset = args.Length >= 2 ? (uint)((args[0] << 16) | args[1]) : 0;
                    data = new List<byte>();
                    return new[] { Ack };
                case 0x00065139:                                                         // read
                    uint start = (uint)((args[0] << 16) | args[1]);
                    int length = (args[2] << 16) | args[3];
                    return new[] { Ack }.Concat(Fpga(start, length)).ToArray();
                case 0x00FF4341:                                                         // exit: the firmware runs
                    dfu = sciBoot = false;
                    return null;
                default: return new[] { Ack };                                          // stamp, exit, panel, "are you 2DFU"
            }
        }

        private byte[] Crc(byte[] m)
        {
            int crc = 0;
            for (int i = 0; i < data.Count; i += 2)
                crc ^= i + 1 < data.Count ? (ushort)(data[i] | (data[i + 1] << 8)) : data[i];
            bool ok = (ushort)crc == (ushort)(m[2] | (m[3] << 8));
            if (ok && command == 0x00074341)
                for (int i = 0; i < data.Count; i++)
                    fpga[writeOffset + (uint)i] = (byte)(data[i] ^ (i % 2 == 0 ? key : key >> 8));
            data = null;
            return new[] { ok ? Ack : (byte)0x5A };
        }

        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) == 1 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private static bool Poll(int fd, int milliseconds)
        {
            short[] pollfd = { (short)fd, (short)(fd >> 16), 1, 0 };   // fd, POLLIN
            return poll(pollfd, 1, milliseconds) > 0 && (pollfd[3] & 1) != 0;
        }

        [DllImport("__Internal")] private static extern void mono_dllmap_insert(IntPtr image, string dll, string func, string tdll, string tfunc);
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int read(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int poll(short[] fds, int count, int timeout);
    }
}
