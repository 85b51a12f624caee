using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The system data of a controller (reply to 0x4229) as the family managers read it; the
    /// family classes fill it from their reply structure with the Parse helpers here.
    /// </summary>
    public class SystemInformation
    {
        public ushort CPUModuleSerialNo { get; set; }

        public string CPUModuleVersion { get; set; } = string.Empty;

        public CPUStatus CPUStatus { get; set; }

        public PortNumber PortNumber { get; set; } = PortNumber.Invaild;

        /// <summary>
        /// Scan times in ms.
        /// </summary>
        public string AverageCycleTime { get; set; } = string.Empty;

        public string MaxCycleTime { get; set; } = string.Empty;

        public string MinCycleTime { get; set; } = string.Empty;

        public ushort ILCodeChecksum { get; set; }

        public PLCIDLockStatus PLCIDLockStatus { get; set; } = PLCIDLockStatus.Invaild;

        public PasswordLockStatus PasswordLockStatus { get; set; } = PasswordLockStatus.Unknow;

        public bool SupportPWDCount { get; set; }

        /// <summary>
        /// Password tries left; -1 where the controller does not count them.
        /// </summary>
        public short PWDRemainCount { get; set; } = -1;

        public List<ErrorInformation> ErrorInformationlist { get; set; } = new List<ErrorInformation>();

        public short ErrorLogAmount { get; set; }

        public short ForceDevAmount { get; set; }

        public short DownloadLogAmount { get; set; }

        public short PLCChangeLogAmount { get; set; }

        /// <summary>
        /// The three words of the system information block.
        /// </summary>
        public ushort[] SystemInfo { get; set; } = new ushort[0];

        /// <summary>
        /// The nine double words of the memory information block: program capacity, program
        /// steps, source capacity, source size and the capacities of the device areas.
        /// </summary>
        public uint[] MemoryInformation { get; set; } = new uint[0];

        public string DDFVersion { get; set; } = string.Empty;

        public string BSPVersion { get; set; } = string.Empty;

        /// <summary>
        /// "V.VV" from a BCD version word (major in the low nibble of the first byte).
        /// </summary>
        protected string ParseVersion(byte[] value)
        {
            if (value == null || value.Length < 2)
            {
                return string.Empty;
            }
            return string.Format("{0:X1}.{1:X2}", value[0] & 0x0F, value[1]);
        }

        /// <summary>
        /// 1 is RUN, 0 is STOP; other values are unknown.
        /// </summary>
        protected CPUStatus ParseCPUStatus(ushort value)
        {
            switch (value)
            {
                case 0:
                    return CPUStatus.STOP;
                case 1:
                    return CPUStatus.RUN;
                default:
                    return CPUStatus.UNKNOWN;
            }
        }

        protected PortNumber ParsePortNumber(ushort value)
        {
            return Enum.IsDefined(typeof(PortNumber), (int)value) ? (PortNumber)value : PortNumber.Invaild;
        }

        /// <summary>
        /// A cycle time double word (high word first) in units of 0.1 ms, as ms text.
        /// </summary>
        protected string ParseCycleTime(byte[] value)
        {
            if (value == null || value.Length < 4)
            {
                return string.Empty;
            }
            uint tenths = (uint)(value[0] << 24 | value[1] << 16 | value[2] << 8 | value[3]);
            return (tenths / 10.0).ToString("0.0");
        }

        /// <summary>
        /// Byte 0 is 1 where the controller counts password tries; byte 1 the tries left.
        /// </summary>
        protected Tuple<bool, short> ParseRetryInformation(byte[] value)
        {
            if (value == null || value.Length < 2)
            {
                return Tuple.Create(false, (short)-1);
            }
            bool support = value[0] == 0x01;
            return Tuple.Create(support, support ? value[1] : (short)-1);
        }

        protected ushort[] ParseSystemInformation(byte[] value)
        {
            return Words(value);
        }

        protected uint[] ParseMemoryInformation(byte[] value)
        {
            var words = Words(value);
            var result = new uint[words.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (uint)words[2 * i] << 16 | words[2 * i + 1];
            }
            return result;
        }

        private static ushort[] Words(byte[] value)
        {
            if (value == null)
            {
                return new ushort[0];
            }
            var words = new ushort[value.Length / 2];
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = (ushort)(value[2 * i] << 8 | value[2 * i + 1]);
            }
            return words;
        }
    }
}
