/*
 * Holds a mutable list of IParamNBase parameter entries, created empty so callers can add to it
 * directly.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Params : IParams
    {
        public Params()
        {
            this.ParameterList = new List<IParamNBase>();
        }

        public List<IParamNBase> ParameterList { get; set; }
    }
}
