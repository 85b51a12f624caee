using System;
using System.Collections.Generic;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.AH
{
    /// <summary>
    /// The system data of an AH CPU (reply to 0x4229), words high byte first: CPU code (0),
    /// firmware version (2), state (4), port, cycle times, checksums and I/O states, lock word
    /// (54), retry and error words, error log count (60), forced devices (62, double word), log
    /// counts, memory information, versions, axes, redundant mode (126), reserved words.
    /// </summary>
    public class AhSystemData
    {
        private const int Length = 142;
        private string _lastError = string.Empty;

        public ushort CPUModuleNo { get; set; }
        public ushort CPUModuleVer { get; set; }
        public ModuleStatus CPUModuleStatus { get; set; }
        public ushort LockInfo { get; set; }
        public ushort ErrorLogAmount { get; set; }
        public uint ForceDevAmount { get; set; }
        public ushort RedundantMode { get; set; }
        /// <summary>The CPU's error word (58): 0 none, 1 error, 2 recoverable, 3 unrecoverable.</summary>
        public ushort ErrorInfo { get; set; }
        /// <summary>The version word of the CPU's DDF (128), 0 when the CPU gives none.</summary>
        public int DDFVer { get; set; }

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
            LockInfo = Word(full, 54);
            ErrorLogAmount = Word(full, 60);
            ForceDevAmount = ((uint)Word(full, 62) << 16) | Word(full, 64);
            RedundantMode = Word(full, 126);
            ErrorInfo = Word(full, 58);
            DDFVer = Word(full, 128);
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
    /// A record of the CPU's error log (reply to 0x4226): error code, then year (from 2000),
    /// month, day, hour, minute, second, and reserved bytes.
    /// </summary>
    public class AhErrorLogData
    {
        public const int BYTE_LENGTH = 12;

        public ushort ErrorCode { get; set; }

        public void Unpack(byte[] data)
        {
            ErrorCode = (ushort)((data[0] << 8) | data[1]);
        }
    }

    /// <summary>
    /// An entry of a module's error log.
    /// </summary>
    public class AhErrorLogItem
    {
        public ushort ErrorCode { get; set; }

        public DateTime? DateTime { get; set; }
    }

    public class AhModuleDiagnosis
    {
        public ushort ErrorLogCount { get; set; }

        public List<AhErrorLogItem> ErrorLogItems { get; } = new List<AhErrorLogItem>();
    }

    /// <summary>
    /// One poll of the module status page: the input and output registers read, the system data
    /// and the forced devices.
    /// </summary>
    public class AhSeriesModuleStatusInfo
    {
        public AhSystemData AhSystemData { get; set; }

        public uint ForceDevAmount { get; set; }

        public List<AhForceCoil> ForceCoilList { get; set; }

        public List<AhSeriesRegisterInfo> RegisterInfoList { get; } = new List<AhSeriesRegisterInfo>();
    }

    public class AhSeriesRegisterInfo
    {
        public bool IsInput { get; set; }

        public DataType Type { get; set; }

        public ushort WordCount { get; set; }

        public List<ushort> ValueList { get; } = new List<ushort>();
    }

    /// <summary>
    /// A forced device: its address and forced state.
    /// </summary>
    public class AhForceCoil
    {
        public uint Address { get; set; }

        public CoilStatus Status { get; set; }
    }

    /// <summary>
    /// The EtherCAT parameter table of a motion CPU: a 32-byte header (parameter count, reserved
    /// bytes, header and data checksums) and its items.
    /// </summary>
    public class AhEcatParameterData
    {
        public ulong ParameterNumber { get; set; }

        public byte[] Reserve { get; set; } = new byte[16];

        public uint HeaderChecksum { get; set; }

        public uint ParameterDataChecksum { get; set; }

        public List<AhEcatParameterDataItem> ParameterDataItemList { get; set; } = new List<AhEcatParameterDataItem>();
    }

    /// <summary>
    /// The state of an EtherCAT parameter item that the CPU reports.
    /// </summary>
    public enum ReadWriteStatue : ushort
    {
        Reading = 1,
    }

    /// <summary>
    /// An object of a drive on the EtherCAT bus to read or write: node, index, sub-index, up to
    /// 16 data bytes, data type, command and the state the CPU reports for it.
    /// </summary>
    public class AhEcatParameterDataItem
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
