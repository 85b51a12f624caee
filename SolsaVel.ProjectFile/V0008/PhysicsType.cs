using System;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The physical layer of an EtherCAT port; a port may support several, so the values are flags.
    /// </summary>
    [Flags]
    public enum PhysicsType
    {
        None = 0,
        MII = 1 << 0,
        EBUS = 1 << 1,
        MII_FastHotConnect = 1 << 2,
        // A CAN port of a sub-device (120): not an EtherCAT link, left out of the EtherCAT outputs.
        CAN0 = 1 << 3,
        // A port B link and an FN link, that the EtherCAT network view (009) lays out without a gap.
        PortB = 1 << 4,
        FN = 1 << 5,
        // A port whose physical layer is not known, and a pseudo MII port that the EtherCAT
        // network view of the main application (098) does not draw.
        Unknown = 1 << 6,
        PseudoMII = 1 << 7,
    }
}
