using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    // Requests and short replies of the controller protocol that the manager packs with
    // ToByteArray and maps with ToStructure. A request holds the fields after the frame header
    // (station, function, length), opening with its area code (IOConfigurationReadArea /
    // IOConfigurationWriteArea of the AS tunnel); a reply opens with the frame header
    // (slave, function code, byte count) and its area code.

    #region Parameter area (0x4221 / 0x4222) and factory information

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ParameterReadRequest
    {
        public ushort parameterAreaCode;
        public uint beginningWord;
        public ushort noOfWords;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ParameterWriteRequest
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] accessCode = new byte[4];
        public ushort parameterAreaCode;
        public uint beginningWord;
        public ushort noOfWords;
    }

    /// <summary>
    /// Closes the writes of a parameter area under the access code.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ParameterWriteFinishRequest
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] accessCode = new byte[4];
        public ushort parameterAreaCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FactoryInformationReadRequest
    {
        public ushort areaNumber;
        public ushort areaCode;
        public ushort length;
    }

    #endregion

    #region Module memory (0x4253 / 0x4254)

    /// <summary>
    /// Reads wordCount words of a data area of the module in rack BID, slot SID; the reply is a FromToResponse.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IOModuleDataReadRequest
    {
        public byte BID;
        public byte SID;
        public ushort dataArea;
        public uint beginningAddress;
        public ushort wordCount;
    }

    /// <summary>
    /// Writes noOfWords words (they follow the request) to a data area of the module in rack BID, slot SID.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IOModuleDataWriteRequest
    {
        public byte BID;
        public byte SID;
        public ushort dataArea;
        public uint beginningWord;
        public ushort noOfWords;
    }

    #endregion

    #region I/O table reads (0x4252 what is installed, 0x4258 what was written)

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderRequest0x4252
    {
        public ushort areaCode = 0x0000;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderRequest0x4258
    {
        public ushort areaCode = 0x0000;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderV2Request0x4252
    {
        public ushort areaCode = 0x0010;
        public byte BID;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderV2Response0x4252
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public byte BID;
        public byte mpuModuleAmount;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableDataRequest0x4252
    {
        public ushort areaCode = 0x0001;
        public byte cpuNo;
        public byte moduleNo;
        public byte moduleAmount;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableDataRequest0x4258
    {
        public ushort areaCode = 0x0001;
        public byte cpuNo;
        public byte moduleNo;
        public byte moduleAmount;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderRequest0x4252
    {
        public ushort areaCode = 0x0002;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderRequest0x4258
    {
        public ushort areaCode = 0x0002;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderV2Request0x4252
    {
        public ushort areaCode = 0x0012;
        public byte BID;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderResponse0x4252
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ioConfigChecksum;
        public ushort ioConfigQuantity;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderResponse0x4258
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ioConfigChecksum;
        public ushort ioConfigQuantity;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationHeaderV2Response0x4252
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public byte BID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ioConfigChecksum;
        public ushort ioConfigQuantity;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationRequest0x4252
    {
        public ushort areaCode = 0x0003;
        public byte cpuNo;
        public byte moduleNo;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOConfigurationRequest0x4258
    {
        public ushort areaCode = 0x0003;
        public byte cpuNo;
        public byte moduleNo;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadIOTableCodeRequest
    {
        public ushort areaCode = 0x0006;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadIOTableCodeV2Request
    {
        public ushort areaCode = 0x0016;
        public byte BID;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadIOTableCodeResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public uint ioTableCode;
    }

    #endregion

    #region I/O table writes (0x4257)

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteIOTableCodeRequest
    {
        public ushort areaCode = 0x0006;
        public uint ioTableCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteIOTableCodeRequestV2
    {
        public ushort areaCode = 0x0016;
        public byte BID;
        public uint ioTableCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableHeaderRequest
    {
        public ushort areaCode = 0x0000;
        public byte mpuModuleAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount = new byte[15];
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableHeaderRequestV2
    {
        public ushort areaCode = 0x0010;
        public byte BID;
        public byte remoteModuleAmount;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationHeaderRequest
    {
        public ushort areaCode = 0x0002;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ioConfigChecksum = new byte[2];
        public ushort ioConfigQuantity;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationHeaderRequestV2
    {
        public ushort areaCode = 0x0012;
        public byte BID = 0x01;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ioConfigChecksum = new byte[2];
        public ushort ioConfigQuantity;
    }

    /// <summary>
    /// Asks whether the controller has finished taking the written I/O table.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class QueryDownloadingStatusRequest
    {
        public ushort areaCode = 0x0100;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class QueryDownloadingStatusRequestV2
    {
        public ushort areaCode = 0x0200;
        public byte BID = 0x01;
    }

    /// <summary>
    /// checkingStatus is 1 once the written table has been taken.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class QueryDownloadingStatusResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public ushort checkingStatus;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteIOTableCodeResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableHeaderResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableDataResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationHeaderResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationResponse
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
    }

    #endregion
}
