/*
 * The parameter section of a DDF: the group tree, the parameter definitions and the association
 * rules between parameters.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IParameter
    {
        IEnumerable<IGroup> GroupList { get; }
        IEnumerable<IParameterInfo> ParameterList { get; }
        IEnumerable<IAssocPar> AssocParList { get; }
    }
}
