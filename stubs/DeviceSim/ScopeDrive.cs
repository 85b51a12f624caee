// Stand-in for an A2 servo drive on its CN4 serial port (the custom protocol, Modbus RTU with the
// scope stream), as the drive's communication in the main application talks to it: the port is a
// pseudo-terminal whose slave is linked from the path given (opened as the port name). One burst of
// bytes is one frame. 0x03 reads and 0x06/0x10 write the parameters (Pg-ii at g * 0x100 + ii * 2).
// Writing the sampling-frequency code to the scope's parameter starts one second of capture, sent
// unasked as frames "station, 0x67, byte count, samples, CRC": code 0 is 8 kHz (8 rows of 4 channels
// a frame), code 1 is 16 kHz (16 rows of 2 channels); sample n of channel c is (short)(n * (c + 1)).
// Frames are paced a few milliseconds apart so that each arrives on its own.
// Mono's SerialPort.Open on a pseudo-terminal needs libptymodem.so (see SerialDrive.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceSim
{
    public class ScopeDrive : IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<int, ushort> parameters = new Dictionary<int, ushort>();
        private readonly int master, slave, scopeAddress;
        private readonly byte station;
        private volatile bool disposed;

        static ScopeDrive()
        {
            string modem = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libptymodem.so");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", modem, "set_signal");
        }

        /// <param name="link">Path of the link to the drive's port.</param>
        /// <param name="scopeGroup">Group and item of the scope's sampling-frequency parameter.</param>
        public ScopeDrive(string link, int scopeGroup, int scopeItem, byte station = 1)
        {
            this.station = station;
            scopeAddress = (scopeGroup << 8) + scopeItem * 2;
            master = posix_openpt(2 | 0x100);   // O_RDWR | O_NOCTTY
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal");
            string name = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(name, 2 | 0x100);   // held open so that the master stays readable
            System.Diagnostics.Process.Start("stty", "-F " + name + " raw -echo").WaitForExit();
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.Delete(link);
            System.Diagnostics.Process.Start("ln", string.Format("-s {0} \"{1}\"", name, link)).WaitForExit();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public ushort this[int address]
        {
            get { lock (sync) return parameters.TryGetValue(address, out ushort v) ? v : (ushort)0; }
            set { lock (sync) parameters[address] = value; }
        }

        public void Dispose()
        {
            disposed = true;
            close(master);
            close(slave);
        }

        private void Serve()
        {
            byte[] buffer = new byte[4096];
            while (!disposed)
            {
                List<byte> message = new List<byte>();
                while (Poll(message.Count == 0 ? 200 : 20))
                {
                    int n = read(master, buffer, buffer.Length);
                    if (n <= 0)
                        break;
                    message.AddRange(buffer.Take(n));
                }
                byte[] m = message.ToArray();
                if (m.Length < 8 || m[0] != station || Crc16(m, m.Length - 2) != (m[m.Length - 2] | (m[m.Length - 1] << 8)))
                    continue;
                int address = (m[2] << 8) | m[3];
                List<byte> reply = new List<byte> { m[0], m[1] };
                if (m[1] == 0x03)
                {
                    reply.Add((byte)(m[5] * 2));
                    for (int i = 0; i < m[5]; i++)
                        reply.AddRange(new[] { (byte)(this[address + i] >> 8), (byte)this[address + i] });
                }
                else if (m[1] == 0x06 || m[1] == 0x10)
                {
                    int count = m[1] == 0x06 ? 1 : (m[4] << 8) | m[5];
                    int data = m[1] == 0x06 ? 4 : 7;
                    for (int i = 0; i < count; i++)
                        this[address + i] = (ushort)((m[data + i * 2] << 8) | m[data + i * 2 + 1]);
                    reply.AddRange(m.Skip(2).Take(4));
                }
                else
                    continue;
                Send(reply);
                if (m[1] != 0x03 && address == scopeAddress && this[address] <= 1)
                    Capture(this[address] == 0 ? 8000 : 16000, this[address] == 0 ? 8 : 16, this[address] == 0 ? 4 : 2);
            }
        }

        private void Capture(int frequency, int rows, int channels)
        {
            Thread.Sleep(100);   // the program starts listening after the write is answered
            for (int n = 0; n < frequency && !disposed; )
            {
                List<byte> frame = new List<byte> { station, 0x67, (byte)(rows * channels * 2) };
                for (int row = 0; row < rows; row++, n++)
                    for (int c = 0; c < channels; c++)
                    {
                        short value = (short)(n * (c + 1));
                        frame.AddRange(new[] { (byte)(value >> 8), (byte)value });
                    }
                Send(frame);
                Thread.Sleep(3);
            }
        }

        private void Send(List<byte> frame)
        {
            ushort crc = Crc16(frame.ToArray(), frame.Count);
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            write(master, frame.ToArray(), frame.Count);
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

        private bool Poll(int milliseconds)
        {
            short[] pollfd = { (short)master, (short)(master >> 16), 1, 0 };   // fd, POLLIN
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
