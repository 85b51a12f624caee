/*
 * Settable root holding master device entries and a version string.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface IObledexEtherCAT
    {
        IEnumerable<IMasterDevice> MasterDevices { get; set; }

        string Version { get; set; }
    }
}
