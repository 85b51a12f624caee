/*
 * Holds one decoded record of the Eip data exchange table as plain settable properties, which
 * ReadEipDataExchangeTable fills field by field in wire order. Integer values are stored after
 * ReverseBytes, and that reader creates the array properties with lengths set by the record
 * layout.
 */
namespace SolsaVel.Communication.AhSeries
{
    public class DataExFwPacketAH
    {
        public DataExFwPacketAH()
        {
        }

        public byte TableStatus { get; set; }

        public byte ConnectionTableIndex { get; set; }

        /// <summary>
        /// Taken from the record itself; the reader decodes records only for nonzero entries of its
        /// verifyCodeRecord.
        /// </summary>
        public uint VerifyCode { get; set; }

        public ushort ConnectionTableLength { get; set; }

        /// <summary>
        /// Sized to cfgDataLength by the reader and null until it is set.
        /// </summary>
        public byte[] ConfigData { get; set; }

        public ushort Enable { get; set; }

        public uint HostIp { get; set; }

        public ushort O2tInst { get; set; }

        public ushort O2tSize { get; set; }

        public uint O2tRpiUsec { get; set; }

        public ushort O2tRunIdle32Used { get; set; }

        public ushort O2tPriority { get; set; }

        public ushort O2tOwner { get; set; }

        public ushort T2oInst { get; set; }

        public ushort T2oSize { get; set; }

        public uint T2oRpiUsec { get; set; }

        public ushort T2oRunIdle32Used { get; set; }

        public ushort T2oCnxnType { get; set; }

        public ushort T2oPriority { get; set; }

        public ushort T2oOwner { get; set; }

        public ushort Vendor { get; set; }

        public ushort DeviceType { get; set; }

        public ushort ProductCode { get; set; }

        public ushort MajorVersion { get; set; }

        public ushort MinorVersion { get; set; }

        public ushort ConfigInst { get; set; }

        public ushort ConfigSize { get; set; }

        public ushort PortUsed { get; set; }

        public ushort PortPort { get; set; }

        public ushort PortAddress { get; set; }

        public ushort RpiTimeout { get; set; }

        public ushort TriggerMode { get; set; }

        public ushort FaultState { get; set; }

        /// <summary>
        /// Master System Configured Class 1 Device
        /// </summary>
        public ushort O2tMasterDevice { get; set; }

        /// <summary>
        /// Master System Configured Class 1 Instance(other mode)
        /// </summary>
        public ushort O2tMasterInstOther { get; set; }

        /// <summary>
        /// Master System Configured Class 1 Instance(Ah mode)
        /// </summary>
        public uint O2tMasterInstAh { get; set; }

        public ushort T2oMasterDevice { get; set; }

        public ushort T2oMasterInstOther { get; set; }

        public uint T2oMasterInstAh { get; set; }

        /// <summary>
        /// Decoded from a fixed 16-byte field, with surrounding whitespace trimmed.
        /// </summary>
        public string LabelName { get; set; }

        public ushort RtuIndex { get; set; }

        // For Tag mode
        public byte ConnectionMode { get; set; }

        public byte ElectronicKey { get; set; }

        /// <summary>
        /// Holds 40 bytes, read only in the tag layout, and stays null otherwise.
        /// </summary>
        public byte[] TagName { get; set; }

        /// <summary>
        /// Read in both layouts, right after RtuIndex without tags or after TagName with them.
        /// </summary>
        public byte TransportType { get; set; }

        public byte RtuOptimizeConnection { get; set; }

        /// <summary>
        /// Holds 10 bytes in the layout without tags and 4 in the tag layout.
        /// </summary>
        public byte[] Reserved { get; set; }

        /// <summary>
        /// Connection table check code CRC16, reserved
        /// </summary>
        public ushort ConnectionTablelCheck { get; set; }
    }
}
