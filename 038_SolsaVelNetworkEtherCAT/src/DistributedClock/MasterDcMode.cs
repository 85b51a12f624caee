/*
 * Lists the master's distributed-clock modes; each Description attribute gives the same text as
 * its member name.
 */
using System.ComponentModel;

namespace SolsaVel.Network.EtherCAT.DistributedClock
{
    public enum MasterDcMode
    {
        [DescriptionAttribute("MasterShift")]
        MasterShift = 0,

        [DescriptionAttribute("BusShift")]
        BusShift = 1,

        [DescriptionAttribute("ExternalSync")]
        ExternalSync = 2,
    }
}
