/*
 * Adds two capability flags to the common object class entry, and both default to false.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class DlrClass : CommonObjectClassEntry, IDlrClass
    {
        public bool RingSupervisorCapable { get; set; }
        public bool RedundantGatewayCapable { get; set; }
    }
}
