namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Identity and system data read back from a device; filled by the family managers' UploadSystemData.
    /// </summary>
    public class DeviceInfomation
    {
        public int MachineSeries { get; set; }

        public int MachineName { get; set; }

        public string MachineNameStr { get; set; } = string.Empty;

        public string CPUVersion { get; set; } = string.Empty;

        public string FirmWareDate { get; set; } = string.Empty;

        public string PLCLabel { get; set; } = string.Empty;

        public short StationID { get; set; }

        public ControllerState AH_PLC_State { get; set; }

        public int MemorySize { get; set; }

        public int MaxExeStep { get; set; }

        public byte PasswdLock { get; set; }

        public byte PLCIDLock { get; set; }

        public bool SupportPWDCount { get; set; }

        /// <summary>
        /// Password tries left; -1 where the device does not count them.
        /// </summary>
        public short PWDRemainCount { get; set; } = -1;

        public bool SyntaxErrorFlag { get; set; }

        public ushort ErrorAddress { get; set; }

        public string MinScanTime { get; set; } = string.Empty;

        public string MaxScanTime { get; set; } = string.Empty;

        public string AvgScanTime { get; set; } = string.Empty;
    }
}
