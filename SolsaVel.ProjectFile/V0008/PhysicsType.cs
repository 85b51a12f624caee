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
        MII_FastHotConnect = 1 << 2
    }
}
