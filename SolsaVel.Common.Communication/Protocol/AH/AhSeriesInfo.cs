using System.Collections.Generic;
using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AH
{
    /// <summary>
    /// An AH series station as scanned, uploaded or to be downloaded: the CPU's system data, the
    /// racks (BID) with their power supplies and slots (SID), the I/O table, configuration and
    /// mapping checksums, and the CPU slot with its parameters and data exchanges.
    /// </summary>
    public class AhSeriesInfo
    {
        public AhSystemData AhSystemData { get; set; } = new AhSystemData();

        public string LabelName { get; set; }

        public byte[] CpuMac { get; set; }

        public string CpuFirmwareSubVersion { get; set; }

        public bool IsConnectedMaster { get; set; }

        public bool IsFiberConnected { get; set; }

        public ushort IOTableChecksum { get; set; }

        public uint IOTableCode { get; set; }

        public ushort IOConfigChecksum { get; set; }

        public ushort IOConfigQuantity { get; set; }

        public ushort IOMStoDChecksum { get; set; }

        public ushort IOMStoDQuantity { get; set; }

        public List<AhSeriesRackInfo> RackInfoList { get; set; } = new List<AhSeriesRackInfo>();

        public List<AhSeriesRackInfo> SlaveRackInfoList { get; set; } = new List<AhSeriesRackInfo>();

        public AhSeriesSlotInfo CpuSlotInfo { get; set; } = new AhSeriesSlotInfo();
    }

    public class AhSeriesRackInfo
    {
        public AhSeriesRackInfo(int bid)
        {
            BID = (byte)bid;
        }

        public byte BID { get; }

        public ushort RackNo { get; set; }

        public ushort RackId { get; set; }

        public bool IsLink { get; set; }

        public AhLowPortStatus P2LowPortStatus { get; set; }

        public AhLowPortStatus P4LowPortStatus { get; set; }

        public List<AhSeriesPowerInfo> PowerInfoList { get; } = new List<AhSeriesPowerInfo>();

        public List<AhSeriesSlotInfo> SlotInfoList { get; } = new List<AhSeriesSlotInfo>();
    }

    /// <summary>
    /// A power supply (or, on a redundant rack, the CPU entry) with its state bit.
    /// </summary>
    public class AhSeriesPowerInfo
    {
        public ushort PowerId { get; set; }

        public ushort Status { get; set; }
    }

    /// <summary>
    /// Link and use of a low port of a redundant rack.
    /// </summary>
    public class AhLowPortStatus
    {
        public bool IsLinkOn { get; set; }

        public bool IsUsing { get; set; }
    }

    public class AhSeriesSlotInfo
    {
        public byte SID { get; set; }

        public string ModuleName { get; set; }

        public AhSlotBasicInformation AhSlotBasicInformation { get; } = new AhSlotBasicInformation();

        public AhSlotConfigData AhSlotConfigData { get; } = new AhSlotConfigData();

        public ushort ConfigDataLength { get; set; }

        public List<ushort> ConfigData { get; set; } = new List<ushort>();

        public ushort ConfigDataChecksum { get; set; }

        public ushort MsToDAmount { get; set; }

        public List<AhMsToDData> AhMsToDDataList { get; set; } = new List<AhMsToDData>();

        public List<ParameterInfo> ParameterInfoList { get; set; } = new List<ParameterInfo>();

        public List<AhDataExchange> DataExchangeList { get; set; } = new List<AhDataExchange>();

        public List<Ah5x0DataExchange> Ah5x0DataExchangeList { get; set; } = new List<Ah5x0DataExchange>();

        public List<Dnp3PackedDataExchange> Dnp3DataExchangeTableList { get; set; } = new List<Dnp3PackedDataExchange>();
    }

    /// <summary>
    /// What a scan reads of a slot: module id, firmware version, state and error code.
    /// </summary>
    public class AhSlotBasicInformation
    {
        public ushort ModuleID { get; set; }

        public ushort Version { get; set; }

        public AhModuleStatus ModuleStatus { get; set; }

        public ushort ModuleErrorCode { get; set; }
    }

    /// <summary>
    /// The I/O table entry of a slot: module id and version, input and output device type, start
    /// number and word count.
    /// </summary>
    public class AhSlotConfigData
    {
        public ushort ModuleId { get; set; }
        public ushort Version { get; set; }
        public ushort InDeviceType { get; set; }
        public uint InStartNo { get; set; }
        public ushort InWordCount { get; set; }
        public ushort OutDeviceType { get; set; }
        public uint OutStartNo { get; set; }
        public ushort OutWordCount { get; set; }
    }

    /// <summary>
    /// One I/O mapping of a slot: Size words from MS number to D number.
    /// </summary>
    public class AhMsToDData
    {
        public uint MsNumber { get; set; }
        public uint DNumber { get; set; }
        public int Size { get; set; }
    }

    /// <summary>
    /// One block of PLC parameters: WordCount words of the memory area AreaCode.
    /// </summary>
    public class ParameterInfo
    {
        public int Id { get; set; }
        public ushort AreaCode { get; set; }
        public ushort WordCount { get; set; }
        public List<ushort> DataList { get; set; } = new List<ushort>();
        public bool IsDownload { get; set; }
    }

    /// <summary>
    /// A Modbus (RTU or TCP) data exchange table of the CPU, kept in the memory area AreaCode.
    /// </summary>
    public class AhDataExchange
    {
        public byte Id { get; set; }
        public string Name { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public ushort Connections { get; set; }
        public ushort AreaCode { get; set; }
        public List<AhDataExchangeItem> DataExchangeItemList { get; set; } = new List<AhDataExchangeItem>();
        public byte OpMode { get; set; }
        public byte Reserved { get; set; }
        public byte AutoScanEnable { get; set; }
        public ushort Checksum { get; set; }
        public bool IsDownload { get; set; }
    }

    public class AhDataExchangeItem
    {
        public ushort Enable { get; set; }
        public ushort StationId { get; set; }
        // Sized as the packet holds them (an unused item, as the download pads the table, writes zeros).
        public byte[] RemoteIp { get; set; } = new byte[4];
        public byte[] RemoteDeviceType { get; set; } = new byte[8];
        public byte[] RemoteDeviceFirmwareVersion { get; set; } = new byte[4];
        public ushort Reserved1 { get; set; }
        public byte Reserved2 { get; set; }
        public byte AddressType { get; set; }
        public uint OutAddress { get; set; }
        public uint WriteAddress { get; set; }
        public uint InAddress { get; set; }
        public uint ReadAddress { get; set; }
        public ushort WriteQuantity { get; set; }
        public ushort ReadQuantity { get; set; }
        public ushort WriteFunctionCode { get; set; }
        public ushort ReadFunctionCode { get; set; }
        public ushort RequestPacketInterval { get; set; }
        public ushort Timeout { get; set; }
    }

    /// <summary>
    /// A Modbus TCP data exchange table of an AH5x0 CPU: a header (reserved word, mode, count,
    /// reserved words) and its items.
    /// </summary>
    public class Ah5x0DataExchange
    {
        public byte Id { get; set; }
        public string Name { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public ushort Connections { get; set; }
        public ushort AreaCode { get; set; }
        public ushort Reserved { get; set; }
        public ushort OpMode { get; set; }
        public ushort Count { get; set; }
        public ushort[] Reserved1 { get; set; } = new ushort[61];
        public List<Ah5x0DataExchangeItem> DataExchangeItemList { get; set; } = new List<Ah5x0DataExchangeItem>();
        public bool IsDownload { get; set; }
    }

    /// <summary>
    /// One connection of an AH5x0 data exchange table (64 words).
    /// </summary>
    public class Ah5x0DataExchangeItem
    {
        public ushort Flag { get; set; }
        public ushort StationAddress { get; set; }
        public byte[] RemoteIp { get; set; } = new byte[4];
        public ushort RefreshCycle { get; set; }
        public ushort Timeout { get; set; }
        public ushort Enable { get; set; }
        public ushort Device { get; set; }
        public ushort MaxDataSize { get; set; }
        public ushort[] Reserved1 { get; set; } = new ushort[7];
        public ushort InAddress { get; set; }
        public ushort ReadQuantity { get; set; }
        public uint ReadAddress { get; set; }
        public ushort ReadDataType { get; set; }
        public ushort[] Reserved2 { get; set; } = new ushort[3];
        public ushort ReadFunctionCode { get; set; }
        public ushort ReadQuantity1 { get; set; }
        public uint ReadAddress1 { get; set; }
        public ushort Reserved3 { get; set; }
        public ushort ReadQuantity2 { get; set; }
        public uint ReadAddress2 { get; set; }
        public ushort OutAddress { get; set; }
        public ushort WriteQuantity { get; set; }
        public uint WriteAddress { get; set; }
        public ushort WriteDataType { get; set; }
        public ushort[] Reserved4 { get; set; } = new ushort[3];
        public ushort WriteFunctionCode { get; set; }
        public ushort WriteQuantity1 { get; set; }
        public uint WriteAddress1 { get; set; }
        public ushort Reserved5 { get; set; }
        public ushort WriteQuantity2 { get; set; }
        public uint WriteAddress2 { get; set; }
        public ushort[] Reserved6 { get; set; } = new ushort[16];
    }
}
