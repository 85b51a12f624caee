using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    // Requests and replies of the Corner controller protocol that the manager maps with ToStructure: the
    // common head (slave, function code, byte count) followed by the fields the manager reads.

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

    /// <summary>One 12-byte entry of the error log.</summary>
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

    /// <summary>One 12-byte entry of the download or status log.</summary>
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

    /// <summary>A read of words of a parameter area (0x4221).</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ParameterReadRequest
    {
        public ushort parameterAreaCode;
        public uint beginningWord;
        public ushort noOfWords;
    }

    /// <summary>What went wrong with a Corner request, as the manager reports it.</summary>
    public enum E_CornerCommunicationExceptionType
    {
        E_NONE,
        E_NO_RESPONSE,
        E_MODBUS_RETURN_BYTES_LENGTH_NOT_MATCH,
        E_MODBUS_EXCEPTION,
        E_MODBUS_RETURN_FUNCTION_CODE_NOT_MATCH,
        CanNotConnect,
    }

    /// <summary>The state a task of the controller is set to (debug run/pause).</summary>
    public enum E_TaskStatus
    {
        E_Run,
        E_Pause,
    }
}
