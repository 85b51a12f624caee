// 120's version of 038's CycleTime, on 120's own types.
namespace PelreLin.DranoVel.Network.EtherCAT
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
