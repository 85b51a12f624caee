/*
 * Holds every declared parameter of an EDS file as one list.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IParams
    {
        List<IParamNBase> ParameterList { get; }
    }
}
