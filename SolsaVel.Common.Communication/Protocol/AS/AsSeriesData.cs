using System;
using System.Collections.Generic;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AS
{
    /// <summary>
    /// The system data of an AS CPU (reply to 0x4229), words high byte first: CPU code (0),
    /// firmware version (2), state (4), ..., error log count (60), forced devices (62, double
    /// word), as the AH CPU reports them. The firmware version in BCD comes from item 0x1060.
    /// </summary>
    public class AsSystemData
    {
        private const int Length = 142;
        private string _lastError = string.Empty;

        public ushort CPUModuleNo { get; set; }
        public ushort CPUModuleVer { get; set; }
        public uint CPUModuleVerBcd { get; set; }
        public ModuleStatus CPUModuleStatus { get; set; }
        public ushort ErrorLogAmount { get; set; }
        public uint ForceDevAmount { get; set; }
        /// <summary>The CPU's error word (58): 0 none, else an error.</summary>
        public ushort ErrorInfo { get; set; }

        /// <summary>
        /// Reads the reply data; the fields that a shorter reply leaves out stay 0.
        /// </summary>
        public bool Unpack(byte[] data)
        {
            if (data == null || data.Length < 6)
            {
                _lastError = "The system data is too short";
                return false;
            }
            var full = new byte[Math.Max(Length, data.Length)];
            Array.Copy(data, full, data.Length);
            CPUModuleNo = Word(full, 0);
            CPUModuleVer = Word(full, 2);
            CPUModuleStatus = (ModuleStatus)Word(full, 4);
            ErrorLogAmount = Word(full, 60);
            ForceDevAmount = ((uint)Word(full, 62) << 16) | Word(full, 64);
            ErrorInfo = Word(full, 58);
            _lastError = string.Empty;
            return true;
        }

        public string GetLastError()
        {
            return _lastError;
        }

        private static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);
    }

    /// <summary>
    /// The tags of the CPU as one block of raw bytes; IsAllTagEmpty when the CPU holds none.
    /// </summary>
    public class TagRawData
    {
        public bool IsAllTagEmpty { get; set; }

        public byte[] TotalTagRawData { get; set; } = new byte[0];
    }

    /// <summary>
    /// The enable flag of each module of the CPU group for the I/O allocation at power on; none
    /// is written when HasModuleConfigurationEnable is false.
    /// </summary>
    public class AsSeriesModuleEnable
    {
        public bool HasModuleConfigurationEnable { get; set; }

        public bool[] ModuleConfigurationEnable { get; set; } = new bool[0];
    }

    /// <summary>
    /// An entry of a module's error log; the CPU's log also names the module (rack, slot, code).
    /// </summary>
    public class AsErrorLogItem
    {
        public int BID { get; set; }

        public int SID { get; set; }

        public ushort ModuleID { get; set; }

        public ushort ErrorCode { get; set; }

        public DateTime? DateTime { get; set; }
    }

    public class AsModuleDiagnosis
    {
        public ushort ErrorLogCount { get; set; }

        public List<AsErrorLogItem> ErrorLogItems { get; } = new List<AsErrorLogItem>();
    }

    /// <summary>
    /// One poll of the module status page: the input and output registers read, the system data
    /// and the forced devices.
    /// </summary>
    public class AsSeriesModuleStatusInfo
    {
        public AsSystemData AsSystemData { get; set; }

        public uint ForceDevAmount { get; set; }

        public List<AsForceCoil> ForceCoilList { get; set; }

        public List<AsSeriesRegisterInfo> RegisterInfoList { get; } = new List<AsSeriesRegisterInfo>();
    }

    public class AsSeriesRegisterInfo
    {
        public bool IsInput { get; set; }

        public DataType Type { get; set; }

        public ushort WordCount { get; set; }

        public List<ushort> ValueList { get; } = new List<ushort>();
    }

    /// <summary>
    /// A forced device: its address and forced state.
    /// </summary>
    public class AsForceCoil
    {
        public uint Address { get; set; }

        public CoilStatus Status { get; set; }
    }

    /// <summary>
    /// The EtherCAT parameter table of the CPU: a 32-byte header (parameter count, reserved
    /// bytes, header and data checksums) and its items.
    /// </summary>
    public class AsEcatParameterData
    {
        public ulong ParameterNumber { get; set; }

        public byte[] Reserve { get; set; } = new byte[16];

        public uint HeaderChecksum { get; set; }

        public uint ParameterDataChecksum { get; set; }

        public List<AsEcatParameterDataItem> ParameterDataItemList { get; set; } = new List<AsEcatParameterDataItem>();
    }

    /// <summary>
    /// An object of a drive on the EtherCAT bus of the CPU: node, index, sub-index, up to 16 data
    /// bytes, data type, command and the state the CPU reports for it.
    /// </summary>
    public class AsEcatParameterDataItem
    {
        public uint NodeId { get; set; }
        public uint ObjectIndex { get; set; }
        public uint ObjectSubindex { get; set; }
        public byte[] Data { get; set; } = new byte[16];
        public ushort BaseDataTypes { get; set; }
        public ushort ReadWriteCommand { get; set; }
        public ushort ReadWriteStatue { get; set; }
        public byte[] Reserve { get; set; } = new byte[2];
    }
}
