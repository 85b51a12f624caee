/*
 * Concrete numbered entry whose state, including the rejection of zero, comes from AssemNBase.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class AssemN : AssemNBase, IAssemN
    {
        public AssemN(uint number) : base(number)
        {
        }
    }
}
