// Stand-in for a VFD's monitor (MNTR 2.0) on its serial port, as the VFD monitor library (212) talks
// to it: the port is a pseudo-terminal whose slave is linked as COM<n> in a folder; the Win32 serial
// calls of the library's serial kernel (kernel32) are mapped to libwin32com.so (stubs/native/win32com)
// beside this, which opens "\\.\COM<n>" in that folder. One burst of bytes is one Modbus RTU frame
// (CRC-16 last) from station 0xFF.
// At the plain speed: 0x76 gives the monitor's info (baud rate, cycle, version 2.0, channels); 0x70 is
// echoed and switches to the high speed, where each answer starts with one byte that the library
// skips: 0x08 link test (echo), 0x74 with station 0 the checksum type, stations and tables, 0x77 a
// table's name, 0x74 a table's variable (0xFF at byte 6 past the end), 0x75 sets a scope channel to a
// word of the memory (CPU, address) and 0x71 starts sampling (both echoed): every 20 ms a frame
// FF 77 AA 55, 400 words of the channels in turn (high byte first), CRC; 0x03 reads memory words of
// CPU 0; 0x72 stops sampling, is echoed and goes back to the plain speed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DeviceSim
{
    public class MntrDrive : IDisposable
    {
        public const byte Station = 16;

        /// <summary>A variable of a monitor table: 32-bit address, CPU, description, type code (0x03 ushort, 0x07 float, ...).</summary>
        public class Variable
        {
            public uint Address;
            public byte Cpu;
            public string Description;
            public byte TypeCode;
        }

        private readonly int master;
        private readonly int slave;
        private volatile bool disposed;
        private bool highSpeed;
        private volatile bool sampling;
        private readonly object writing = new object();
        private readonly Dictionary<(byte, uint), ushort> memory = new Dictionary<(byte, uint), ushort>();
        private readonly SortedDictionary<byte, (byte, uint)> channels = new SortedDictionary<byte, (byte, uint)>();

        /// <summary>The tables of station 16, by name, in order.</summary>
        public List<KeyValuePair<string, List<Variable>>> Tables { get; } = new List<KeyValuePair<string, List<Variable>>>();

        /// <summary>A word of the drive's memory by CPU and address.</summary>
        public ushort this[byte cpu, uint address]
        {
            get { lock (memory) return memory.TryGetValue((cpu, address), out ushort v) ? v : (ushort)0; }
            set { lock (memory) memory[(cpu, address)] = value; }
        }

        /// <summary>The commands received, as "76", "70", ... (for the tests to follow the handshake).</summary>
        public List<string> Log { get; } = new List<string>();

        static MntrDrive()
        {
            string library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libwin32com.so");
            foreach (string name in new[] { "CreateFile", "CloseHandle", "CancelIo", "SetupComm", "SetCommState", "SetCommTimeouts", "PurgeComm", "ClearCommError", "WriteFile", "ReadFile" })
                mono_dllmap_insert(IntPtr.Zero, "kernel32.dll", name, library, name);
            mono_dllmap_insert(IntPtr.Zero, "win32com", null, library, null);
        }

        /// <param name="link">Path of the COM&lt;n&gt; link to the drive's port; its folder is where "\\.\COM&lt;n&gt;" opens.</param>
        public MntrDrive(string link)
        {
            master = posix_openpt(2 | 0x100);   // O_RDWR | O_NOCTTY
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal");
            string name = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(name, 2 | 0x100);   // held open so the master stays readable between opens of the port
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.Delete(link);
            symlink(name, link);
            win32com_folder(Path.GetDirectoryName(link));
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            disposed = true;
            sampling = false;
            close(master);
            close(slave);
        }

        private void Serve()
        {
            byte[] buffer = new byte[4096];
            while (!disposed)
            {
                List<byte> message = new List<byte>();
                while (Poll(message.Count == 0 ? 200 : 10))
                {
                    int n = read(master, buffer, buffer.Length);
                    if (n <= 0)
                        break;
                    message.AddRange(buffer.Take(n));
                }
                byte[] answer = message.Count >= 8 ? Answer(message.ToArray()) : null;
                if (answer != null)
                    Write(answer);
            }
        }

        private byte[] Answer(byte[] m)
        {
            if (m[0] != 0xFF || Crc16(m, 0, m.Length - 2) != (ushort)(m[m.Length - 2] | (m[m.Length - 1] << 8)))
                return null;
            lock (Log)
                Log.Add(m[1].ToString("X2"));
            if (!highSpeed)
            {
                if (m[1] == 0x76)   // 115200 Bd, 20 ms, MNTR 2.0, 8 channels
                    return Frame(false, 0xFF, 0x76, 0x05, 0x01, 0x01, 0x01);
                if (m[1] == 0x70)
                    highSpeed = true;
                return m[1] == 0x70 ? m : null;
            }
            switch (m[1])
            {
                case 0x08:
                    return new byte[] { 0 }.Concat(m).ToArray();
                case 0x75:
                    lock (channels)
                        channels[m[2]] = (m[4], (uint)(m[5] << 24 | m[6] << 16 | m[7] << 8 | m[8]));
                    return new byte[] { 0 }.Concat(m).ToArray();
                case 0x71:
                    sampling = true;
                    new Thread(Sample) { IsBackground = true }.Start();
                    return new byte[] { 0 }.Concat(m).ToArray();
                case 0x03:
                    ushort word = this[0, (uint)(m[2] << 8 | m[3])];
                    return Frame(true, 0xFF, 0x03, 2, (byte)(word >> 8), (byte)word);
                case 0x72:
                    sampling = false;
                    highSpeed = false;
                    return m;
                case 0x77:
                    {
                        byte table = m[5];
                        byte[] answer = new byte[31];
                        answer[0] = 0xFF; answer[1] = 0x77; answer[4] = m[4];
                        answer[5] = m[4] == Station && table < Tables.Count ? table : (byte)0xFF;
                        if (answer[5] != 0xFF)
                            Text(Tables[table].Key).CopyTo(answer, 6);
                        return Frame(true, answer);
                    }
                case 0x74:
                    {
                        byte[] answer = new byte[37];
                        answer[0] = 0xFF; answer[1] = 0x74;
                        if (m[3] == 0 && m[5] == 0)   // the checksum type (CRC), 1 station, the tables
                        {
                            answer[2] = 0x01; answer[3] = 1; answer[4] = (byte)Tables.Count;
                            return Frame(true, answer);
                        }
                        byte table = m[4], id = m[5];
                        answer[3] = m[3]; answer[4] = table;
                        Variable v = m[3] == Station && table < Tables.Count && id >= 1 && id <= Tables[table].Value.Count ? Tables[table].Value[id - 1] : null;
                        answer[5] = v == null ? (byte)0xFF : id;
                        if (v != null)
                        {
                            answer[6] = (byte)(v.Address >> 24); answer[7] = (byte)(v.Address >> 16); answer[8] = (byte)(v.Address >> 8); answer[9] = (byte)v.Address;
                            answer[10] = v.Cpu;
                            Text(v.Description).CopyTo(answer, 11);
                            answer[36] = v.TypeCode;
                        }
                        return Frame(true, answer);
                    }
            }
            return null;
        }

        private void Sample()
        {
            while (sampling && !disposed)
            {
                byte[] frame = new byte[806];
                frame[0] = 0xFF; frame[1] = 0x77; frame[2] = 0xAA; frame[3] = 0x55;
                (byte, uint)[] set;
                lock (channels)
                    set = channels.Values.ToArray();
                for (int i = 0; set.Length > 0 && i < 400; i++)
                {
                    ushort word = this[set[i % set.Length].Item1, set[i % set.Length].Item2];
                    frame[4 + i * 2] = (byte)(word >> 8);
                    frame[5 + i * 2] = (byte)word;
                }
                ushort crc = Crc16(frame, 0, 804);
                frame[804] = (byte)crc;
                frame[805] = (byte)(crc >> 8);
                Write(frame);
                Thread.Sleep(20);
            }
        }

        private void Write(byte[] data)
        {
            lock (writing)
                if (!disposed)
                    write(master, data, data.Length);
        }

        /// <summary>25 bytes, zero-padded.</summary>
        private static byte[] Text(string text)
        {
            byte[] bytes = new byte[25];
            byte[] encoded = Encoding.UTF8.GetBytes(text);
            Array.Copy(encoded, bytes, Math.Min(25, encoded.Length));
            return bytes;
        }

        /// <summary>The frame and its CRC, after the leading byte at the high speed.</summary>
        private static byte[] Frame(bool lead, params byte[] frame)
        {
            ushort crc = Crc16(frame, 0, frame.Length);
            return (lead ? new byte[] { 0 } : new byte[0]).Concat(frame).Concat(new[] { (byte)crc, (byte)(crc >> 8) }).ToArray();
        }

        private static ushort Crc16(byte[] data, int start, int end)
        {
            ushort crc = 0xFFFF;
            for (int i = start; i < end; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) == 1 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private bool Poll(int milliseconds)
        {
            short[] pollfd = { (short)master, (short)(master >> 16), 1, 0 };   // fd, POLLIN
            return poll(pollfd, 1, milliseconds) > 0 && (pollfd[3] & 1) != 0;
        }

        [DllImport("__Internal")] private static extern void mono_dllmap_insert(IntPtr image, string dll, string func, string tdll, string tfunc);
        [DllImport("win32com")] private static extern void win32com_folder(string path);
        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int symlink(string target, string link);
        [DllImport("libc")] private static extern int read(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int poll(short[] fds, int count, int timeout);
    }
}
