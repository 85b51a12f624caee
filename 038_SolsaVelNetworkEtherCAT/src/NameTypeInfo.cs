using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    /// One name of a module class in one language (LcId), as the ESI keeps it.
    /// </summary>
    public class NameTypeInfo
    {
        public int? LcId { get; set; }

        public string Name { get; set; }
    }
}
