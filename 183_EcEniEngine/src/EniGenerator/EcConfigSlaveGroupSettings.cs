/*
 * Holds a slave's grouping and process-image placement settings, with a back reference to the
 * owning slave settings. The constructor calls Reset to set the starting values.
 */
namespace EcEniEngine.EniGenerator
{
    class EcConfigSlaveGroupSettings
    {
        #region Properties

        public EcConfigSlaveSettings SlaveSettings { get; set; }
        public uint GroupMemberCnt { get; set; }
        public bool PinGroup { get; set; }
        public bool UseSeperateInOutOffset { get; set; }
        public uint PdiOffset { get; set; }
        public uint? PdiInOffset { get; set; }
        public uint? PdiOutOffset { get; set; }
        public bool BeginNewCyclicTask { get; set; }
        public bool BeginNewDatagram { get; set; }
        public EcConfigHotConnectGroupSettings HotConnectGroupSettings { get; set; }
        public ushort MsuId { get; set; }
        public ushort TaskId { get; set; }
        public string Name { get; set; }
        public bool S2SInCycle { get; set; }

        #endregion //Properties

        #region Constructors

        public EcConfigSlaveGroupSettings(EcConfigSlaveSettings slaveSettings)
        {
            SlaveSettings = slaveSettings;
            Reset();
        }

        #endregion //Constructors

        #region Public methods

        /// <summary>
        /// Restores offsets and flags to their starting values: no member count, separate in/out
        /// offsets on, a new datagram begun, no pinning and no hot-connect group.
        /// BeginNewCyclicTask, MsuId, TaskId, Name, S2SInCycle and SlaveSettings are not touched,
        /// so they keep their current values.
        /// </summary>
        public void Reset()
        {
            GroupMemberCnt = 0;
            PdiOffset = 0;
            PdiInOffset = null;
            PdiOutOffset = null;
            PinGroup = false;
            UseSeperateInOutOffset = true;
            BeginNewDatagram = true;
            HotConnectGroupSettings = null;
        }

        #endregion //Public methods
    }
}
