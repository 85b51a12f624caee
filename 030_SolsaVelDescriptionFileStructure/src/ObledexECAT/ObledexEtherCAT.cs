using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    /// <summary>
    /// The EtherCAT overwrite rules of one rule file: its version and the rules of each master.
    /// </summary>
    public sealed class ObledexEtherCAT : IObledexEtherCAT
    {
        public ObledexEtherCAT(string version)
        {
            Version = version;
            MasterDevices = new List<IMasterDevice>();
        }

        public IEnumerable<IMasterDevice> MasterDevices { get; set; }

        public string Version { get; set; }
    }
}
