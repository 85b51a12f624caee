/*
 * Concrete numbered entry whose state and zero check come entirely from AssemExaNBase and
 * AssemNBase.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class AssemExaN : AssemExaNBase
    {
        public AssemExaN(uint number) : base(number)
        {
        }
    }
}
