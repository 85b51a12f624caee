using System.Collections.Generic;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AS
{
    /// <summary>
    /// The hardware configuration of an AS series PLC as read from its download file: racks
    /// (BID) with their slots (SID), and the CPU slot with its data exchanges and parameters.
    /// </summary>
    public class AsSeriesInfo
    {
        public byte MpuModuleAmount { get; set; }

        public byte[] RemoteModuleAmount { get; set; }

        public List<AsSeriesRackInfo> RackInfoList { get; set; } = new List<AsSeriesRackInfo>();

        public ushort IOConfigChecksum { get; set; }

        public ushort IOConfigQuantity { get; set; }

        public AsSeriesSlotInfo CpuSlotInfo { get; set; }

        public AsSystemData AsSystemData { get; set; } = new AsSystemData();

        public string LabelName { get; set; }

        /// <summary>
        /// Whether the CPU label of the controller is compared with the configured one.
        /// </summary>
        public bool IsNeedToCompareLabelName { get; set; }

        /// <summary>
        /// How the remote I/O is configured (0x4258 area 0007).
        /// </summary>
        public ushort ConfigurationWay { get; set; }

        public uint IOTableCode { get; set; }

        public AsSeriesModuleEnable ModuleEnable { get; set; } = new AsSeriesModuleEnable();

        public TagRawData TagRawData { get; set; } = new TagRawData();
    }

    public class AsSeriesRackInfo
    {
        public AsSeriesRackInfo(int bid, int moduleAmount)
        {
            BID = bid;
            ModuleAmount = (byte)moduleAmount;
        }

        public int BID { get; }

        public byte ModuleAmount { get; }

        public ushort PowerModuleId { get; set; }

        public List<AsSeriesSlotInfo> SlotInfoList { get; set; } = new List<AsSeriesSlotInfo>();
    }

    public class AsSeriesSlotInfo
    {
        public byte SID { get; set; }

        public AsSlotConfigData AsSlotConfigData { get; set; }

        public ushort ConfigDataLength { get; set; }

        // A module without configuration words holds an empty list, as the AH slot does.
        public List<ushort> ConfigData { get; set; } = new List<ushort>();

        public ushort ConfigDataChecksum { get; set; }

        public List<AsDataExchange> DataExchangeList { get; set; } = new List<AsDataExchange>();

        public List<ParameterInfo> ParameterInfoList { get; set; }

        public bool IsSupportFunctionCard { get; set; }

        public ushort FunctionCard1Type { get; set; }

        public ushort FunctionCard2Type { get; set; }

        public ushort FcopmMode { get; set; }
    }

    public class AsSlotConfigData
    {
        public ushort ModuleId { get; set; }
        public uint Version { get; set; }
        public byte XStartNo { get; set; }
        public byte XLength { get; set; }
        public byte YStartNo { get; set; }
        public byte YLength { get; set; }
        public ushort DInStartNo { get; set; }
        public byte DInLength { get; set; }
        public ushort DOutStartNo { get; set; }
        public byte DOutLength { get; set; }
        public ushort Buffer1DStartNo { get; set; }
        public ushort Buffer2DStartNo { get; set; }
        public ModuleStatus ModuleStatus { get; set; }
        public ModuleErrorCode ModuleErrorCode { get; set; }
    }

    public class AsDataExchange
    {
        public byte Id { get; set; }
        public string Name { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public ushort Connections { get; set; }
        public ushort BeginAddress { get; set; }
        public List<AsDataExchangeItem> DataExchangeItemList { get; set; }
        public byte OpMode { get; set; }
        public byte Reserved { get; set; }
        public byte AutoScanEnable { get; set; }
        public ushort Checksum { get; set; }
        public bool IsDownload { get; set; }
    }

    public class AsDataExchangeItem
    {
        public ushort Enabled { get; set; }
        public ushort StationId { get; set; }
        public byte[] RemoteIp { get; set; }
        public byte[] RemoteDeviceType { get; set; }
        public byte[] RemoteDeviceFirmwareVersion { get; set; }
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
    /// One block of PLC parameters: WordCount words from the absolute address BeginAddr.
    /// </summary>
    public class ParameterInfo
    {
        public int Id { get; set; }
        public ushort AreaCode { get; set; }
        public uint BeginAddr { get; set; }
        public ushort WordCount { get; set; }
        public List<ushort> DataList { get; set; } = new List<ushort>();
        public bool IsDownload { get; set; }
    }
}
