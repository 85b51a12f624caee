/*
 * Describes the packed layout of a system data reply as one 147-byte record with no parsing code
 * of its own. It starts with a 5-byte prefix of slaveID, function code and byte length. CPU module
 * details, cycle times, I/O status blocks, log and force counts, memory and version information
 * follow, and 26 reserved bytes close it.
 */
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SystemDataReadResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort cpuModuleSerialNo;
        /// <summary>
        /// The SizeConst values fix the length of each array in the layout, so changing any of them
        /// shifts the offset of every later field and the 147-byte total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] cpuModuleVersion;
        public ushort cpuModuleStatus;
        public ushort portNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] averageCycleTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] maxCycleTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] minCycleTime;
        public ushort ILCodeChecksum;
        public ushort NIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] AIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] DIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] PIOstatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] lockInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] retryInformation;
        public ushort errorInformation;
        public ushort errorLogAmount;
        /// <summary>
        /// forceDevAmount is the only four-byte integer in the record and occupies offsets 67 to
        /// 70.
        /// </summary>
        public uint forceDevAmount;
        public ushort downloadLogAmount;
        public ushort plcChangeLogAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] systemInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] memoryInformation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] DDFVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] BSPVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] reserved;
    }
}
