/*
 * Master distributed clock modes. Each Description attribute repeats the member's own name.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Network.EtherCAT.DistributedClock
{
    public enum MasterDcMode
    {
        [Description("MasterShift")] MasterShift,
        [Description("BusShift")] BusShift,
        [Description("ExternalSync")] ExternalSync
    }
}
