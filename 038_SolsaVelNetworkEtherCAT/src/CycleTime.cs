namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    /// A cycle time the master offers, in microseconds (as SyncCycleTime and CycleTimes count).
    /// </summary>
    public struct CycleTime
    {
        public CycleTime(uint microseconds)
        {
            Microseconds = microseconds;
        }

        public uint Microseconds { get; }
    }
}
