using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    // Replies of the controller protocol that the manager maps with ToStructure: the common
    // header (slave, function code, byte count) followed by the fields the manager reads.

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class GetPLCAccessCodeRequest
    {
        public byte actType;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class GetPLCAccessCodeResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public byte actType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] accessCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ForceSetResetResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ForceSetResetAllCancelResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SystemTimeReadResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public byte year;
        public byte month;
        public byte date;
        public byte hour;
        public byte minute;
        public byte second;
        public byte day;
    }

    /// <summary>
    /// One 12-byte entry of the error log.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SystemErrorLogReadResponse
    {
        public byte boardNo;
        public byte slotNo;
        public ushort moduleID;
        public ushort errorCode;
        public byte year;
        public byte month;
        public byte date;
        public byte hour;
        public byte minute;
        public byte second;
    }

    /// <summary>
    /// One 12-byte entry of the download or status log.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SystemLogReadResponse
    {
        public ushort itemNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] reserved;
        public byte year;
        public byte month;
        public byte date;
        public byte hour;
        public byte minute;
        public byte second;
    }
}
