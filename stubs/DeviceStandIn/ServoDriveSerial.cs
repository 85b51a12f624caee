// Stand-in for a servo drive on its serial ports, for the firmware update tool: the TI SCI boot
// port and the drive's own USB serial port (PnP ID VID_05DD&PID_0603). Each port is a
// pseudo-terminal, shown as a link "COM<n>" in a folder (where the tool's WMI stand-in lists it
// and Mono's SerialPort opens it); the USB port is only there while the drive's firmware or its
// DFU loader runs. The running firmware answers Modbus RTU (parameters and the ID query 0x67);
// writing 0x21 to P5-01 starts the DFU loader, which takes the second loader and then the
// programming commands. Flash contents come from the boot tables it is sent, decrypted with the
// session key; the device ID it reports is the word at 0x81FFC of its flash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class ServoDriveSerial : IDisposable
    {
        public enum State { BootRom, Online, Dfu1, Dfu2 }

        private const int DevIdAddress = 0x81FFC;
        private readonly Pty sci, usb;
        private readonly Thread thread;
        private volatile bool running = true;
        private readonly ushort series;
        private readonly ushort initialDeviceId;
        private readonly Dictionary<ushort, ushort> parameters = new Dictionary<ushort, ushort>();

        public State Mode { get; private set; }
        /// <summary>Words programmed into the CPU1 and CPU2 flash, by address.</summary>
        public Dictionary<uint, ushort> Cpu1Flash { get; } = new Dictionary<uint, ushort>();
        public Dictionary<uint, ushort> Cpu2Flash { get; } = new Dictionary<uint, ushort>();
        /// <summary>The FPGA flash, by byte address.</summary>
        public Dictionary<uint, byte> FpgaFlash { get; } = new Dictionary<uint, byte>();
        public List<uint> Stamps { get; } = new List<uint>();

        private byte[] key = { 0, 0 };
        private string target = "";
        private Transfer transfer;
        private byte[] lastData = new byte[0];

        public ServoDriveSerial(string folder, string sciPort, string usbPort, byte station, ushort series, ushort deviceId, bool bootPinShorted)
        {
            this.series = series;
            this.initialDeviceId = deviceId;
            parameters[0x0300] = station;
            sci = new Pty(folder, sciPort, "SCI");
            usb = new Pty(folder, usbPort, "USB-VID_05DD&PID_0603");
            sci.Show();
            Mode = bootPinShorted ? State.BootRom : State.Online;
            if (!bootPinShorted)
                usb.Show();
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            running = false;
            thread.Join();
            sci.Dispose();
            usb.Dispose();
        }

        /// <summary>Power cycle: the firmware starts, or with the boot pin shorted the boot ROM waits on the SCI port.</summary>
        public void Reboot(bool bootPinShorted)
        {
            lock (this)
            {
                transfer = null;
                sci.Pending.Clear();
                usb.Pending.Clear();
                Mode = bootPinShorted ? State.BootRom : State.Online;
                if (bootPinShorted)
                    usb.Hide();
                else
                    usb.Show();
            }
        }

        private void Run()
        {
            while (running)
            {
                if (sci.Poll(20))
                    lock (this) OnSci(sci.ReadAll());
                if (usb.Poll(20))
                    lock (this) OnUsb(usb.ReadAll());
            }
        }

        private void OnSci(byte[] data)
        {
            if (Mode != State.BootRom)
                return;
            sci.Pending.AddRange(data);
            if (transfer == null && sci.Pending.Count > 0 && sci.Pending[0] == 0x41)
            {
                sci.Pending.RemoveAt(0);
                sci.Write(new byte[] { 0x41 });   // autobaud: the boot ROM echoes 'A'
            }
            if (transfer == null && sci.Pending.Count > 0)
                transfer = new Transfer(Transfer.Kind.Loader, false, 0, 0);
            if (transfer != null)
                Feed(sci, false);
        }

        private void OnUsb(byte[] data)
        {
            usb.Pending.AddRange(data);
            if (Mode == State.Online)
            {
                Modbus();
                return;
            }
            while (usb.Pending.Count > 0)
            {
                if (transfer != null)
                {
                    if (!Feed(usb, Mode == State.Dfu2))
                        return;
                    continue;
                }
                if (Mode == State.Dfu1 && usb.Pending[0] == 0xAA)
                {
                    transfer = new Transfer(Transfer.Kind.Loader, false, 0, 0);
                    continue;
                }
                if (usb.Pending.Count < 4 || !Command())
                    return;
            }
        }

        /// <summary>Takes the pending bytes into the running transfer; true once it is complete.</summary>
        private bool Feed(Pty port, bool ack)
        {
            while (port.Pending.Count > 0 && !transfer.Complete)
            {
                transfer.Add(port.Pending[0], key);
                port.Pending.RemoveAt(0);
                if (ack && (transfer.Raw.Count % 64 == 0 || transfer.Complete))
                    port.Write(new byte[] { 0xA5 });
            }
            if (!transfer.Complete)
                return false;
            Store(transfer);
            transfer = null;
            return true;
        }

        private void Store(Transfer done)
        {
            lastData = done.Raw.ToArray();
            switch (done.Type)
            {
                case Transfer.Kind.Loader:
                    if (Mode == State.BootRom || Mode == State.Dfu1)
                    {
                        Mode = State.Dfu2;
                        usb.Show();
                    }
                    break;
                case Transfer.Kind.Password:
                    int index = (done.Plain[22] & 0x1f) * 2;
                    key = new[] { done.Plain[index], done.Plain[index + 1] };
                    break;
                case Transfer.Kind.Cpu1:
                case Transfer.Kind.Cpu2:
                    foreach (KeyValuePair<uint, ushort> word in BootTable.Words(done.Plain.ToArray()))
                        (done.Type == Transfer.Kind.Cpu1 ? Cpu1Flash : Cpu2Flash)[word.Key] = word.Value;
                    break;
                case Transfer.Kind.Fpga:
                    for (int i = 0; i < done.Plain.Count; i++)
                        FpgaFlash[done.Address + (uint)i] = done.Plain[i];
                    break;
            }
        }

        private bool Command()
        {
            byte[] frame = usb.Pending.GetRange(0, 4).ToArray();
            uint command = BitConverter.ToUInt32(frame, 0);
            if ((command & 0xFFFF) == 0x7619)
            {
                usb.Pending.RemoveRange(0, 4);
                ushort crc = (ushort)(command >> 16);
                usb.Write(new byte[] { crc == Crc(lastData) ? (byte)0xA5 : (byte)0x5A });
                return true;
            }
            int argCount = ArgumentCount(command, target);
            if (usb.Pending.Count < 4 + argCount * 2)
                return false;
            ushort[] args = new ushort[argCount];
            for (int i = 0; i < argCount; i++)
                args[i] = (ushort)(usb.Pending[4 + i * 2] | usb.Pending[5 + i * 2] << 8);
            usb.Pending.RemoveRange(0, 4 + argCount * 2);
            byte[] ack = BitConverter.GetBytes((ushort)command);
            switch (command)
            {
                case 0x7517: // DSP type: a 2837x
                    usb.Write(new byte[] { 0x00, 0x00, 0x00, 0x00 });
                    break;
                case 0x7370: // who are you
                    usb.Write(new byte[] { Mode == State.Dfu1 ? (byte)0x01 : (byte)0x02, 0xDF });
                    break;
                case 0x14341: // DFU info: 2DFU and the device ID in flash
                    byte[] info = new byte[6];
                    BitConverter.GetBytes(0xA2DFA2DFu).CopyTo(info, 0);
                    BitConverter.GetBytes(DeviceId).CopyTo(info, 4);
                    usb.Write(info);
                    break;
                case 0x54341: // CPU2 health
                    usb.Write(new byte[] { 0x01, 0x00, 0x00, 0x00 });
                    break;
                case 0x84341: // DFU2 version
                    usb.Write(new byte[] { 0x01, 0x00 });
                    break;
                case 0xB4341: // series
                    usb.Write(BitConverter.GetBytes(series));
                    break;
                case 0x24341: // session key follows
                    usb.Write(ack);
                    transfer = new Transfer(Transfer.Kind.Password, false, 0, 64);
                    break;
                case 0x34341:
                    target = "cpu1";
                    usb.Write(ack);
                    break;
                case 0x74341:
                    target = "fpga";
                    usb.Write(ack);
                    break;
                case 0x64341: // CPU2 firmware follows
                    usb.Write(ack);
                    transfer = new Transfer(Transfer.Kind.Cpu2, true, 0, 0);
                    break;
                case 0x94341: // CPU2 loader follows
                    usb.Write(ack);
                    transfer = new Transfer(Transfer.Kind.Loader, true, 0, 0);
                    break;
                case 0x55139: // erase
                    if (target == "fpga")
                        for (uint i = 0; i < Join(args[2], args[3]); i++)
                            FpgaFlash.Remove(Join(args[0], args[1]) + i);
                    usb.Write(ack);
                    break;
                case 0x45139: // write
                    usb.Write(ack);
                    transfer = target == "fpga"
                        ? new Transfer(Transfer.Kind.Fpga, true, Join(args[0], args[1]), (int)Join(args[2], args[3]))
                        : new Transfer(Transfer.Kind.Cpu1, true, 0, 0);
                    break;
                case 0x65139: // read back
                    uint start = Join(args[0], args[1]);
                    byte[] read = new byte[1 + Join(args[2], args[3])];
                    read[0] = 0xA5;
                    for (int i = 1; i < read.Length; i++)
                        read[i] = FpgaFlash.TryGetValue(start + (uint)(i - 1), out byte value) ? value : (byte)0xFF;
                    usb.Write(read);
                    break;
                case 0x35139: // stamp
                    Stamps.Add(Join(args[1], args[0]));
                    usb.Write(ack);
                    break;
                case 0xFF4341: // leave DFU: the firmware starts
                    Mode = State.Online;
                    break;
                default:
                    usb.Write(ack);
                    break;
            }
            return true;
        }

        /// <summary>Erase takes a sector index and count for a CPU, an address and length for the FPGA.</summary>
        private static int ArgumentCount(uint command, string target)
        {
            switch (command)
            {
                case 0x55139:
                    return target == "fpga" ? 4 : 2;
                case 0x45139:
                    return target == "fpga" ? 4 : 0;
                case 0x65139:
                    return 4;
                case 0x35139:
                    return 3;
                default:
                    return 0;
            }
        }

        private static uint Join(ushort high, ushort low)
        {
            return (uint)high << 16 | low;
        }

        public ushort DeviceId
        {
            get { return Cpu1Flash.TryGetValue(DevIdAddress, out ushort id) ? id : initialDeviceId; }
        }

        /// <summary>XOR of the little-endian 16-bit words; a last odd byte counts alone.</summary>
        public static ushort Crc(byte[] data)
        {
            int crc = 0;
            for (int i = 0; i < data.Length; i += 2)
                crc ^= i + 1 < data.Length ? BitConverter.ToInt16(data, i) : data[i];
            return (ushort)crc;
        }

        private void Modbus()
        {
            List<byte> pending = usb.Pending;
            if (pending.Count < 2)
                return;
            int length = pending[1] == 0x10 ? (pending.Count < 7 ? int.MaxValue : 9 + pending[6]) : 8;
            if (pending[1] != 0x03 && pending[1] != 0x10 && pending[1] != 0x67)
            {
                pending.Clear();
                return;
            }
            if (pending.Count < length)
                return;
            byte[] frame = pending.GetRange(0, length).ToArray();
            pending.RemoveRange(0, length);
            if (ModbusCrc(frame, length - 2) != (ushort)(frame[length - 2] | frame[length - 1] << 8))
                return;
            byte station = (byte)parameters[0x0300];
            ushort address = (ushort)(frame[2] << 8 | frame[3]);
            List<byte> answer = new List<byte> { station, frame[1] };
            switch (frame[1])
            {
                case 0x03:
                    parameters.TryGetValue(address, out ushort value);
                    answer.AddRange(new byte[] { 2, (byte)(value >> 8), (byte)value });
                    break;
                case 0x67:
                    answer.AddRange(new byte[] { 6, 0, 0, (byte)(series >> 8), (byte)series, (byte)(DeviceId >> 8), (byte)DeviceId });
                    break;
                case 0x10:
                    ushort written = (ushort)(frame[7] << 8 | frame[8]);
                    parameters[address] = written;
                    answer.AddRange(new byte[] { frame[2], frame[3], frame[4], frame[5] });
                    break;
            }
            ushort crc = ModbusCrc(answer.ToArray(), answer.Count);
            answer.Add((byte)crc);
            answer.Add((byte)(crc >> 8));
            usb.Write(answer.ToArray());
            if (frame[1] == 0x10 && address == 0x0502 && parameters[address] == 0x21)
                Mode = State.Dfu1;
        }

        private static ushort ModbusCrc(byte[] data, int length)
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

        /// <summary>Bytes of one transfer: a fixed length, or a boot table that ends with a block size of zero.</summary>
        private sealed class Transfer
        {
            public enum Kind { Loader, Password, Cpu1, Cpu2, Fpga }

            public readonly Kind Type;
            public readonly uint Address;
            private readonly bool encrypted;
            private readonly int length;
            public readonly List<byte> Raw = new List<byte>();
            public readonly List<byte> Plain = new List<byte>();
            public bool Complete { get; private set; }

            public Transfer(Kind type, bool encrypted, uint address, int length)
            {
                Type = type;
                this.encrypted = encrypted;
                Address = address;
                this.length = length;
            }

            public void Add(byte value, byte[] key)
            {
                Raw.Add(value);
                Plain.Add(encrypted ? (byte)(value ^ key[(Raw.Count - 1) & 1]) : value);
                Complete = length > 0 ? Raw.Count == length : BootTable.End(Plain) == Plain.Count;
            }
        }

        /// <summary>The drives' boot table: key 0x08AA, 8 reserved words, the entry point, then blocks.</summary>
        private static class BootTable
        {
            public static int End(List<byte> table)
            {
                int pos = 22;
                while (pos + 2 <= table.Count)
                {
                    int words = table[pos] | table[pos + 1] << 8;
                    if (words == 0)
                        return pos + 2;
                    pos += 6 + words * 2;
                }
                return -1;
            }

            public static IEnumerable<KeyValuePair<uint, ushort>> Words(byte[] table)
            {
                int pos = 22;
                while (true)
                {
                    int words = BitConverter.ToUInt16(table, pos);
                    if (words == 0)
                        yield break;
                    uint address = (uint)BitConverter.ToUInt16(table, pos + 2) << 16 | BitConverter.ToUInt16(table, pos + 4);
                    for (int i = 0; i < words; i++)
                        yield return new KeyValuePair<uint, ushort>(address + (uint)i, BitConverter.ToUInt16(table, pos + 6 + i * 2));
                    pos += 6 + words * 2;
                }
            }
        }

        /// <summary>A pseudo-terminal in raw mode; its link "COM<n>" is shown or taken away like a plugged port.</summary>
        private sealed class Pty : IDisposable
        {
            private const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;
            [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
            [DllImport("libc")] private static extern int grantpt(int fd);
            [DllImport("libc")] private static extern int unlockpt(int fd);
            [DllImport("libc")] private static extern IntPtr ptsname(int fd);
            [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
            [DllImport("libc")] private static extern int close(int fd);
            [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
            [DllImport("libc")] private static extern int poll([In, Out] PollFd[] fds, uint count, int timeout);
            [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
            [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
            [DllImport("libc")] private static extern int tcsetattr(int fd, int action, byte[] termios);
            [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string link);

            [StructLayout(LayoutKind.Sequential)]
            private struct PollFd { public int Fd; public short Events; public short Revents; }

            private readonly int master, slave;
            private readonly string link, device;
            public readonly List<byte> Pending = new List<byte>();

            public Pty(string folder, string name, string deviceFolder)
            {
                master = posix_openpt(O_RDWR | O_NOCTTY);
                if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                    throw new IOException("No pseudo-terminal.");
                string slaveName = Marshal.PtrToStringAnsi(ptsname(master));
                // Held open so that the port stays up while the tool closes and reopens it.
                slave = open(slaveName, O_RDWR | O_NOCTTY);
                byte[] termios = new byte[256];
                tcgetattr(slave, termios);
                cfmakeraw(termios);
                tcsetattr(slave, TCSANOW, termios);
                Directory.CreateDirectory(Path.Combine(folder, deviceFolder));
                device = Path.Combine(folder, deviceFolder, "tty");
                File.Delete(device);
                symlink(slaveName, device);
                link = Path.Combine(folder, name);
            }

            public void Show()
            {
                File.Delete(link);
                symlink(device, link);
            }

            public void Hide()
            {
                File.Delete(link);
            }

            public bool Poll(int timeoutMs)
            {
                PollFd[] fds = { new PollFd { Fd = master, Events = 1 } };
                return poll(fds, 1, timeoutMs) > 0 && (fds[0].Revents & 1) != 0;
            }

            public byte[] ReadAll()
            {
                byte[] buffer = new byte[4096];
                int count = (int)read(master, buffer, (IntPtr)buffer.Length);
                Array.Resize(ref buffer, Math.Max(count, 0));
                return buffer;
            }

            public void Write(byte[] data)
            {
                write(master, data, (IntPtr)data.Length);
            }

            public void Dispose()
            {
                File.Delete(link);
                File.Delete(device);
                close(slave);
                close(master);
            }
        }
    }
}
