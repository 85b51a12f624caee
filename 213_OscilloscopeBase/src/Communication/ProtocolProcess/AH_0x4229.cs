/*
 * Builds the request packet for command 0x4229 and parses its fixed-layout reply into a
 * RespDataFor0x4229 object. The handler is a lazily created singleton: callers get it through
 * GetInstance, build the request with GenReq, then pass the received buffer and an already
 * constructed response object to ParsingResp. ParsingResp reads big-endian fields in a fixed
 * order, so its sequence of reads defines the wire layout. The default lengths of the byte-array
 * fields decide how many bytes each raw block takes. Every exception code maps to one general
 * communication error message key.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using OscilloscopeBase.CustomizedException;

namespace OscilloscopeBase.Communication.ProtocolProcess
{
    /// <summary>
    /// Response data for command 0x4229 .
    /// </summary>
    public class RespDataFor0x4229
    {
        #region [Private Members]

        /// <summary>
        /// Every field starts at zero or as a zeroed array, so a fresh object reports zeros until
        /// ParsingResp fills it.
        /// </summary>
        private UInt16 cpuModuleNo = 0;

        private UInt16 cpuModuleVersion = 0;
        private UInt16 cpuModuleStatus = 0;
        private UInt16 portNo = 0;
        private UInt32 avgCycleTime = 0;
        private UInt32 maxCycleTime = 0;
        private UInt32 minCycleTime = 0;
        private UInt16 ilChecksum = 0;
        private UInt16 nioStatus = 0;
        /// <summary>
        /// ParsingResp passes the length of this array, and of dioStatus and pioStatus below, to
        /// ReadBytes, so the 10 bytes fix how much of the reply each status block consumes;
        /// together the three blocks cover reply offsets 31 to 60.
        /// </summary>
        private Byte[] aioStatus = new Byte[10];
        private Byte[] dioStatus = new Byte[10];
        private Byte[] pioStatus = new Byte[10];
        private UInt16 lockInfo = 0;
        private UInt16 retryInfo = 0;
        private UInt16 errorInfo = 0;
        private UInt16 errorLogAmount = 0;

        private UInt32 forceDevAmount = 0;
        private UInt16 downloadLogAmount = 0;
        private UInt16 plcChangeLogAmount = 0;
        /// <summary>
        /// Six bytes at reply offsets 77 to 82, copied raw in wire order with no byte swapping.
        /// </summary>
        private Byte[] sysInfo = new Byte[6];

        /// <summary>
        /// 36 bytes at reply offsets 83 to 118, copied raw; as with the other arrays, its default
        /// length sets the read size.
        /// </summary>
        private Byte[] memoryInfo = new Byte[36];

        private UInt16 ddfVersion = 0;
        private UInt16 bspVersion = 0;
        private UInt32 userProgChecksum = 0;
        private UInt16 totalAxisNo = 0;
        private UInt32 axisParamChecksum = 0;
        private UInt16 redundantMode = 0;

        /// <summary>
        /// ParsingResp stops after RedundantMode and never reads into this array, so it keeps its
        /// constructed value or whatever a caller assigned.
        /// </summary>
        private Byte[] reserved = new Byte[14];     //Reserved for future use.

        #endregion // End of [Private Members]

        #region [Public Properties]

        /// <summary>
        /// Cpu module no.
        /// </summary>
        public UInt16 CpuModuleNo
        {
            get { return cpuModuleNo; }
            set { cpuModuleNo = value; }
        }

        /// <summary>
        /// Cpu module version.
        /// </summary>
        public UInt16 CpuModuleVersion
        {
            get { return cpuModuleVersion; }
            set { cpuModuleVersion = value; }
        }

        /// <summary>
        /// Cpu module status.
        /// </summary>
        public UInt16 CpuModuleStatus
        {
            get { return cpuModuleStatus; }
            set { cpuModuleStatus = value; }
        }

        /// <summary>
        /// Port no of cpu module.
        /// </summary>
        public UInt16 PortNo
        {
            get { return portNo; }
            set { portNo = value; }
        }

        /// <summary>
        /// Average cycle time.
        /// </summary>
        public UInt32 AvgCycleTime
        {
            get { return avgCycleTime; }
            set { avgCycleTime = value; }
        }

        /// <summary>
        /// Maximum cycle time.
        /// </summary>
        public UInt32 MaxCycleTime
        {
            get { return maxCycleTime; }
            set { maxCycleTime = value; }
        }

        /// <summary>
        /// Minimum cycle time.
        /// </summary>
        public UInt32 MinCycleTime
        {
            get { return minCycleTime; }
            set { minCycleTime = value; }
        }

        /// <summary>
        /// I/L checksum.
        /// </summary>
        public UInt16 ILChecksum
        {
            get { return ilChecksum; }
            set { ilChecksum = value; }
        }

        /// <summary>
        /// Network I/O status.
        /// </summary>
        public UInt16 NIOStatus
        {
            get { return nioStatus; }
            set { nioStatus = value; }
        }

        /// <summary>
        /// AI/O status.
        /// </summary>
        public Byte[] AIOStatus
        {
            // The getter hands out the stored array itself, so changes made through it alter this
            // object; an array assigned through the setter sets, by its length, how many bytes the
            // next ParsingResp reads here.
            get { return aioStatus; }
            set { aioStatus = value; }
        }

        /// <summary>
        /// DI/O status.
        /// </summary>
        public Byte[] DIOStatus
        {
            get { return dioStatus; }
            set { dioStatus = value; }
        }

        /// <summary>
        /// Pulse I/O status.
        /// </summary>
        public Byte[] PIOStatus
        {
            get { return pioStatus; }
            set { pioStatus = value; }
        }

        /// <summary>
        /// Interrupt I/L.
        /// </summary>
        public UInt16 LockInfo
        {
            get { return lockInfo; }
            set { lockInfo = value; }
        }

        /// <summary>
        /// Retry I/L.
        /// </summary>
        public UInt16 RetryInfo
        {
            get { return retryInfo; }
            set { retryInfo = value; }
        }

        /// <summary>
        /// Error I/L.
        /// </summary>
        public UInt16 ErrorInfo
        {
            get { return errorInfo; }
            set { errorInfo = value; }
        }

        /// <summary>
        /// Amount of error log.
        /// </summary>
        public UInt16 ErrorLogAmount
        {
            get { return errorLogAmount; }
            set { errorLogAmount = value; }
        }

        /// <summary>
        /// Amount of forced deivces.
        /// </summary>
        public UInt32 ForceDevAmount
        {
            get { return forceDevAmount; }
            set { forceDevAmount = value; }
        }

        /// <summary>
        /// Amount of download log.
        /// </summary>
        public UInt16 DownloadLogAmount
        {
            get { return downloadLogAmount; }
            set { downloadLogAmount = value; }
        }

        /// <summary>
        /// Amount of running status change log of PLC.
        /// </summary>
        public UInt16 PLCChangeLogAmount
        {
            get { return plcChangeLogAmount; }
            set { plcChangeLogAmount = value; }
        }

        /// <summary>
        /// System information.
        /// </summary>
        public Byte[] SysInfo
        {
            get { return sysInfo; }
            set { sysInfo = value; }
        }

        /// <summary>
        /// Memory information.
        /// </summary>
        public Byte[] MemoryInfo
        {
            get { return memoryInfo; }
            set { memoryInfo = value; }
        }

        /// <summary>
        /// DDF version.
        /// </summary>
        public UInt16 DDFVersion
        {
            get { return ddfVersion; }
            set { ddfVersion = value; }
        }

        /// <summary>
        /// BSP version.
        /// </summary>
        public UInt16 BSPVersion
        {
            get { return bspVersion; }
            set { bspVersion = value; }
        }

        /// <summary>
        /// User program checksum.
        /// </summary>
        public UInt32 UserProgChecksum
        {
            get { return userProgChecksum; }
            set { userProgChecksum = value; }
        }

        /// <summary>
        /// Total axis no.
        /// </summary>
        public UInt16 TotalAxisNo
        {
            get { return totalAxisNo; }
            set { totalAxisNo = value; }
        }

        /// <summary>
        /// Axis parameter checksum.
        /// </summary>
        public UInt32 AxisParamChecksum
        {
            get { return axisParamChecksum; }
            set { axisParamChecksum = value; }
        }

        /// <summary>
        /// Redundant operation mode setting status.
        /// </summary>
        public UInt16 RedundantMode
        {
            get { return redundantMode; }
            set { redundantMode = value; }
        }

        /// <summary>
        /// Reserved byte array.
        /// </summary>
        public Byte[] Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }

        #endregion // End of [Public Properties]
    }


    /// <summary>
    /// Parsing command of 0x4229 for AH.
    /// </summary>
    public class AHPacketHandler_0x4229 : AHPacketHandlerBase
    {
        #region [Singleton Pattern - Make this class content-only]

        /// <summary>
        /// Use singleton pattern to obtain this instance object.
        /// </summary>
        private AHPacketHandler_0x4229()
            : base(0x4229)
        {
        }

        /// <summary>
        /// Holds the single instance that GetInstance creates on demand; the private constructor
        /// leaves GetInstance as the only way to obtain one.
        /// </summary>
        private static AHPacketHandler_0x4229 handler = null;
        /// <summary>
        /// Obtain an instance object of AHPacketHandler_0x4229.
        /// </summary>
        /// <returns>Instance object of AHPacketHandler_0x4229.</returns>
        public static AHPacketHandler_0x4229 GetInstance()
        {
            // The first call creates the handler; every later call skips this and returns the same
            // object.
            if (handler == null)
            {
                handler = new AHPacketHandler_0x4229();
            }
            return handler;
        }

        #endregion // [Singleton Pattern - Make this class content-only]

        #region [Public: Methods]

        /// <summary>
        /// Builds a 5-byte request: slave ID (1 byte), function code (2 bytes, big-endian) and a
        /// zero sub-header (2 bytes). For slave 1 and a function code of 0x4229 the packet is 01 42
        /// 29 00 00.
        /// </summary>
        public ReqPacketInfo GenReq(byte slaveID)
        {
            ReqPacketInfo packInfo = new ReqPacketInfo();

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(slaveID);
            // HostToNetworkOrder makes the value big-endian, so on a little-endian host a code of
            // 0x4229 goes out as 0x42 then 0x29; BinaryWriter alone would write the low byte
            // first.
            bw.Write(IPAddress.HostToNetworkOrder((Int16)functionCode));
            
            bw.Write(IPAddress.HostToNetworkOrder((Int16)0));  // subHeader

            // ToArray copies only the bytes written, so ByteLength is 5 whatever the stream's
            // internal capacity.
            packInfo.Packet = ms.ToArray();
            packInfo.ByteLength = packInfo.Packet.Length;

            bw.Close();
            ms.Close();

            return packInfo;
        }

        /// <summary>
        /// Getting response data for command 0x4229.
        /// </summary>
        /// <param name="recvBuf">The original receiving data from PLC.</param>
        /// <param name="outRecvData">The processing result.</param>
        /// <returns>Where the processed is successfully or failure.</returns>
        public bool ParsingResp(Byte[] recvBuf, ref RespDataFor0x4229 outRecvData)
        {
            // The null test runs first, so IsCorrectResponse is not called with a null buffer; on
            // the false path outRecvData is left untouched.
            if ((recvBuf != null) && IsCorrectResponse(recvBuf))
            {
                // outRecvData must be a non-null instance, because the first property assignment
                // dereferences it. The reads below must stay in this exact order, since each one
                // advances the stream position used by the next.
                MemoryStream ms = new MemoryStream(recvBuf);
                BinaryReader br = new BinaryReader(ms);

                // The 7 header bytes (2-byte id, slave byte, 2-byte request code, 2-byte
                // sub-header) are read to move the stream past the header, so the payload starts
                // at offset 7; none of them is stored in outRecvData.
                Int16 id = br.ReadInt16();

                Byte slave = br.ReadByte();
                
                UInt16 requestCode = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                UInt16 subHeader = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                // BinaryReader reads each 16-bit field little-endian, and on a little-endian host
                // NetworkToHostOrder swaps it back, so wire bytes 00 05 become 0x0500 and then 5.
                // The UInt16 cast keeps the bit pattern, so 0xFFFF yields 65535, not -1.
                outRecvData.CpuModuleNo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.CpuModuleVersion = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.CpuModuleStatus = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.PortNo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                // 32-bit fields use the same conversion; the three cycle times occupy reply
                // offsets 15 to 26.
                outRecvData.AvgCycleTime = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                outRecvData.MaxCycleTime = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                outRecvData.MinCycleTime = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                outRecvData.ILChecksum = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.NIOStatus = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                // ReadBytes takes its count from the array currently held by outRecvData. Unlike
                // ReadInt16, it returns a shorter array instead of throwing when the buffer runs
                // out.
                outRecvData.AIOStatus = br.ReadBytes(outRecvData.AIOStatus.Length);

                outRecvData.DIOStatus = br.ReadBytes(outRecvData.DIOStatus.Length);

                outRecvData.PIOStatus = br.ReadBytes(outRecvData.PIOStatus.Length);

                outRecvData.LockInfo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());
                
                outRecvData.RetryInfo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.ErrorInfo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.ErrorLogAmount = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                // Four bytes at reply offsets 69 to 72, between the 16-bit error log count and
                // download log count.
                outRecvData.ForceDevAmount = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                outRecvData.DownloadLogAmount = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.PLCChangeLogAmount = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.SysInfo = br.ReadBytes(outRecvData.SysInfo.Length);

                outRecvData.MemoryInfo = br.ReadBytes(outRecvData.MemoryInfo.Length);
                
                outRecvData.DDFVersion = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.BSPVersion = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.UserProgChecksum = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                outRecvData.TotalAxisNo = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                outRecvData.AxisParamChecksum = (UInt32)IPAddress.NetworkToHostOrder(br.ReadInt32());

                // This is the last field read and it ends at reply offset 134, so a complete reply
                // is at least 135 bytes. On a shorter buffer, a ReadInt16 or ReadInt32 throws
                // EndOfStreamException out of this method.
                outRecvData.RedundantMode = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());


                br.Close();
                ms.Close();

                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion // End of [Public: Methods]

        #region [Protected: Methods]

        /// <summary>
        /// Converting return code to multi-language strings key value to show error dialog.
        /// </summary>
        /// <param name="exceptionCode">return code</param>
        /// <returns>Multi-language strings key value to show error dialog.</returns>
        protected override ScopeBaseLangMsgKey ExceptionCodeToLangMsgKey(UInt16 exceptionCode)
        {
            // Every exception code maps to the same general communication error key; the parameter
            // value is never consulted.
            ScopeBaseLangMsgKey retVal;

            retVal = ScopeBaseLangMsgKey.Msg_GeneralCommunicationError;


            return retVal;
        }

        #endregion // End of [Protected: Methods]
    }
}
