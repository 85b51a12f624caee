/*
 * Holds one data-exchange connection entry as a mutable record of settable properties with no
 * logic, validation or defaults of its own, so values are kept exactly as assigned.
 */
namespace SolsaVel.Communication.AsSeries
{
    public class DataExFwPacketAS
    {
        /// <summary>
        /// Every numeric property starts at zero, so an unassigned field cannot be told apart from
        /// an explicit zero, except for ConnectionTableLength.
        /// </summary>
        public ushort Enable { get; set; }
        public uint HostIp { get; set; }
        /// <summary>
        /// The O2t group here and the T2o group below carry matching instance, size, RPI, run/idle,
        /// priority and owner fields, and only the T2o group adds a connection type.
        /// </summary>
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
        public ushort O2tMasterDevice { get; set; }
        public ushort O2tMasterInstOther { get; set; }
        public uint O2tMasterInstAh { get; set; }
        public ushort T2oMasterDevice { get; set; }
        public ushort T2oMasterInstOther { get; set; }
        public uint T2oMasterInstAh { get; set; }
        public string LabelName { get; set; }
        public ushort RtuIndex { get; set; }
        public byte ConnectionMode { get; set; }
        public byte ElectronicKey { get; set; }
        /// <summary>
        /// TagName, Reserved and ConfigData start as null and no length is checked, so readers must
        /// handle null and arrays of any size.
        /// </summary>
        public byte[] TagName { get; set; }
        public byte TransportType { get; set; }
        public byte RtuOptimizeConnection { get; set; }
        public byte[] Reserved { get; set; }
        public ushort ConnectionTablelCheck { get; set; }
        public byte TableStatus { get; set; }
        public byte ConnectionTableIndex { get; set; }
        public uint VerifyCode { get; set; }
        /// <summary>
        /// The only nullable value, so null can mark a length that was never set, distinct from a
        /// length of zero.
        /// </summary>
        public ushort? ConnectionTableLength { get; set; }
        public byte[] ConfigData { get; set; }
    }
}
