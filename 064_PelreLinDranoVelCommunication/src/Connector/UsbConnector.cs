using PelreLin.DranoVel.Communication.Application;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Linq;

namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    ///  USB, traits BULK
    /// </summary>
    public sealed class UsbConnector : ConnectorBase
    {
        /// <summary>
        /// All bits set, passed as the read timeout so the read waits with no time limit.
        /// </summary>
        const UInt32 INFINITE = 0xFFFFFFFF;
        const ushort BULK_VID = 0x5D;
        const ushort BULK_PID = 0x305;

        private Guid GUID_DEVINTERFACE_LUMINARY_BULK = new Guid("{60AF7269-95E6-4780-83C7-E0F73186FD22}");
        private IntPtr hBreak = IntPtr.Zero;                     // handle to the Break event
        IntPtr hUSB = IntPtr.Zero;
        private uint stateCode;
        private bool bDriverInstalled = false;
        private uint bufferSize = 1024;
        private uint ulRead = 0;
        private uint pulWritten = 0;
        private ushort bulkVid = BULK_VID;
        private ushort bulkPid = BULK_PID;

        private bool isConnected = false;

        #region   USB C++ DLL
        [DllImport("lmusbdll.dll", EntryPoint = "InitializeDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr InitializeDevice(UInt16 usVID, UInt16 usPID,
                                   ref Guid lpGUID, ref bool pbDriverInstalled);

        [DllImport("lmusbdll.dll", EntryPoint = "ReadUSBPacket", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern UInt32 ReadUSBPacket(IntPtr hHandle, [In] Byte[] pcBuffer, UInt32 ulSize,
                                               ref UInt32 pulRead, UInt32 ulTimeoutMs, IntPtr hBreak);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="pcBuffer"></param>
        /// <param name="ulSize"></param>
        /// <param name="pulWritten"></param>
        /// <returns></returns>
        [DllImport("lmusbdll.dll", EntryPoint = "WriteUSBPacket", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool WriteUSBPacket(IntPtr hHandle, [Out] Byte[] pcBuffer, UInt32 ulSize,
                                               ref UInt32 pulWritten);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("lmusbdll.dll", EntryPoint = "TerminateDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool TerminateDevice(IntPtr hHandle);
        #endregion


        public override string Type
        {
            get
            {
                return "USB";
            }
        }

        public override bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }
        public override string Description => "USB";

        /// <summary>
        ///  set vid pid and name
        /// </summary>
        /// <param name="bulkVid">device vid"93" </param>
        /// <param name="bulkPid">device pid"773" </param>
        /// <param name="name">USB name</param>
        /// <param name="description">description</param>
        public UsbConnector(ushort bulkVid, ushort bulkPid, string name, string description = "")
        {
            // The description argument is not stored; Description always returns "USB".
            this.bulkVid = bulkVid;
            this.bulkPid = bulkPid;
            this.Name = name;
        }

        public override void Open()
        {
            try
            {
                // The handle is stored as returned; isConnected becomes true only when the handle
                // is not zero.
                this.hUSB = InitializeDevice(bulkVid, bulkPid, ref this.GUID_DEVINTERFACE_LUMINARY_BULK, ref this.bDriverInstalled);
                this.isConnected = this.hUSB != IntPtr.Zero;
                ClearBuffer();
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
                this.isConnected = false;
                // A failed open resets the handle to zero before rethrowing, so later calls don't
                // reuse a stale handle.
                this.hUSB = IntPtr.Zero; // 避免使用无效句柄
                throw;
            }
        }

        /// <summary>
        /// Terminate the device
        /// </summary>
        public override void Close()
        {
            // Close resets isConnected and hUSB, so IsConnected is false after closing.
            TerminateDevice(this.hUSB);
            this.isConnected = false;
            this.hUSB = IntPtr.Zero;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="buffer">发送数据包</param>
        /// <param name="length">发送数据长度</param>
        /// <param name="offset">发送数据偏移</param>
        public void Send(byte[] buffer, int length, int offset = 0)
        {
            // Writing starts at index offset of buffer.
            byte[] data = offset == 0 ? buffer : buffer.Skip(offset).Take(length).ToArray();
            WriteUSBPacket(this.hUSB, data, (uint)length, ref this.pulWritten);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data">发送数据包</param>
        public void Send(byte[] data)
        {
            WriteUSBPacket(this.hUSB, data, (uint)data.Length, ref this.pulWritten);
        }

        /// <summary>
        /// receive data 
        /// </summary>
        /// <returns></returns>
        public byte[] Receive()
        {
            // A failed read returns an empty array, never null; otherwise the array holds only the
            // bytes read.
            int length = Receive(out var buffer, 0, 0);
            return length < 0 ? new byte[0] : buffer.Take(length).ToArray();
        }

        /// <summary>
        /// receive data
        /// </summary>
        /// <param name="buffer">receive data buffer </param>
        /// <param name="offset">buffer need offset </param>
        /// <returns>success:receive data length fail:-1 </returns>
        public int Receive(out byte[] buffer, int offset)
        {
            return Receive(out buffer, offset, 0);
        }

        /// <summary>
        /// receive data
        /// </summary>
        /// <param name="buffer">receive data buffer</param>
        /// <param name="offset">buffer need offset</param>
        /// <param name="count">count exclude offset that need receive  length, 0 will receive all data</param>
        /// <returns>success:receive data length    fail:-1 </returns>
        public int Receive(out byte[] buffer, int offset, int count)
        {
            // The read asks for count bytes, or bufferSize bytes when count is 0, and the data is
            // copied into the array starting at index offset.
            uint size = count > 0 ? (uint)count : this.bufferSize;
            buffer = new byte[Math.Max(offset + (int)size, (int)this.bufferSize)];
            byte[] packet = new byte[size];
            // The timeout is INFINITE, so the call blocks until a packet arrives or the hBreak
            // event fires.
            this.stateCode = ReadUSBPacket(this.hUSB, packet, size, ref this.ulRead, INFINITE, this.hBreak);
            Array.Copy(packet, 0, buffer, offset, Math.Min((int)this.ulRead, (int)size));
            // Any nonzero state code from the read is reported as -1, and the code itself stays in
            // stateCode.
            if (this.stateCode != 0)
            {
                return -1;
            }
            else
            {
                // ulRead is the byte count from this read; bytes past it in the buffer stay zero.
                return (int)ulRead;
            }
        }

        /// <summary>
        /// reset receive buffer
        /// </summary>
        public void ClearBuffer()
        {
        }
    }
}
