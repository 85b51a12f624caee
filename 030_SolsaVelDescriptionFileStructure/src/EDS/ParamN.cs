/*
 * Concrete numbered parameter whose state and zero check come from ParamNBase.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ParamN : ParamNBase, IParamN
    {
        public ParamN(uint number) : base(number)
        {
        }
    }
}
