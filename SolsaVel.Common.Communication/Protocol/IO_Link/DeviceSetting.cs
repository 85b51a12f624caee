namespace SolsaVel.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// The settings of one IO-Link port as the controller keeps them: the port mode, the data
    /// storage, the identity of the device and where its process data lies.
    /// </summary>
    public class DeviceSetting
    {
        public byte PortIndex { get; set; }

        public byte OperatingMode { get; set; }

        public byte PortCycle { get; set; }

        public byte InspectionLevel { get; set; }

        public byte DiDoType { get; set; }

        public uint CycleTime { get; set; }

        public byte RevisionId { get; set; }

        public ushort VendorId { get; set; }

        public uint DeviceId { get; set; }

        public string ProductId { get; set; } = string.Empty;

        public byte DataStorageActiveState { get; set; }

        public byte DataStorageDownloadEnable { get; set; }

        public byte DataStorageUploadEnable { get; set; }

        public PDConfig PDConfigInput { get; set; } = new PDConfig();

        public PDConfig PDConfigOutput { get; set; } = new PDConfig();

        /// <summary>
        /// Index and subindex of the parameter that selects the process data layout (0 when the
        /// device has none), and its value.
        /// </summary>
        public ushort PD_Index { get; set; }

        public byte PD_SubIndex { get; set; }

        public string ConditionValue { get; set; } = string.Empty;
    }

    /// <summary>
    /// Where the process data of a port starts in the master's data, and its length.
    /// </summary>
    public class PDConfig
    {
        public ushort Position { get; set; }

        public uint Length { get; set; }
    }
}
