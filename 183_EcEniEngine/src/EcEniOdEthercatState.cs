namespace EcEniEngine
{
    /// <summary>
    /// EtherCAT states relevant for object dictionary access.
    /// </summary>
    public enum EcEniOdEthercatState
    {
        /// <summary>
        /// Pre-operational state.
        /// </summary>
        EPreop = 0,

        /// <summary>
        /// Safe-operational state.
        /// </summary>
        ESafeop = 1,

        /// <summary>
        /// Operational state.
        /// </summary>
        EOp = 2
    }
}
