namespace Obledex.Communication.Connector
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Windows.Forms;
    using Obledex.Handler;

    /// <summary>
    /// The USB bulk pipe of the drive's boot loader, through lmusbdll.dll. Reads wait up to one
    /// second, as the serial connector's do, and a read that times out throws TimeoutException.
    /// </summary>
    internal class UsbConnector : Obledex.Interface.IConnector
    {
        private const int MAX_RX_SIZE = 64;
        private const uint ERROR_SUCCESS = 0;
        private const uint READ_TIMEOUT_MS = 1000;

        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr InitializeDevice(ushort usVID, ushort usPID, ref Guid lpGUID, ref bool pbDriverInstalled);

        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern uint ReadUSBPacket(IntPtr hHandle, [In] byte[] pcBuffer, uint ulSize, ref uint pulRead, uint ulTimeoutMs, IntPtr hBreak);

        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool WriteUSBPacket(IntPtr hHandle, [Out] byte[] pcBuffer, uint ulSize, ref uint pulWritten);

        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool TerminateDevice(IntPtr hHandle);

        private readonly ushort vid;
        private readonly ushort pid;
        private Guid guid;
        private IntPtr handle = IntPtr.Zero;

        public event EventHandler Closed;
        public event BytesEventHandler DataReceived;
        public event BytesEventHandler DataReceiving;
        public event BytesEventHandler DataSended;
        public event EventHandler Opened;

        public UsbConnector(ushort vid, ushort pid, Guid guid, string name, string description)
        {
            this.vid = vid;
            this.pid = pid;
            this.guid = guid;
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; set; }
        public string Description { get; }
        public string Type { get { return "USB"; } }
        public bool IsConnected { get { return this.handle != IntPtr.Zero; } }
        public Form SetupForm { get { throw new NotSupportedException(); } }
        public Form OperationForm { get { throw new NotSupportedException(); } }

        public void Open()
        {
            if (this.handle != IntPtr.Zero)
                return;
            bool driverInstalled = false;
            this.handle = InitializeDevice(this.vid, this.pid, ref this.guid, ref driverInstalled);
            if (this.handle == IntPtr.Zero)
                throw new IOException(string.Format("USB device VID_{0:X4}&PID_{1:X4} cannot be opened.", this.vid, this.pid));
        }

        public void Close()
        {
            if (this.handle != IntPtr.Zero && TerminateDevice(this.handle))
                this.handle = IntPtr.Zero;
        }

        public void ResetConnect()
        {
            this.Close();
            this.Open();
        }

        public void Send(byte[] data)
        {
            this.Send(data, data.Length);
        }

        public void Send(byte[] buffer, int length, int offset = 0)
        {
            byte[] packet = new byte[length];
            Array.Copy(buffer, offset, packet, 0, length);
            uint written = 0;
            if (!WriteUSBPacket(this.handle, packet, (uint)length, ref written))
                throw new IOException("USB write failed.");
        }

        public byte[] Receive()
        {
            byte[] data = new byte[MAX_RX_SIZE];
            uint read = 0;
            if (ReadUSBPacket(this.handle, data, MAX_RX_SIZE, ref read, READ_TIMEOUT_MS, IntPtr.Zero) != ERROR_SUCCESS)
                throw new TimeoutException("USB read timed out.");
            Array.Resize(ref data, (int)read);
            return data;
        }

        public int Receive(out byte[] buffer, int offset)
        {
            buffer = this.Receive();
            return buffer.Length;
        }

        public void ClearBuffer()
        {
        }

        public void Dispose()
        {
            this.Close();
        }
    }
}
