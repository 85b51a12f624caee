/*
 * Defines four node kinds: StationFolder is 0 and Slot is 3.
 */
namespace SolsaVel.ProjectTreeManager.AH
{
    public enum AHStationNodeType
    {
        StationFolder,
        HardwareConfigurationFolder,
        RackFolder,
        Slot
    }
}
