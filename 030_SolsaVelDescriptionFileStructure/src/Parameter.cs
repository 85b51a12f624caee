/*
 * Groups a description's parameter groups, parameter entries and associated-parameter links. The
 * constructor starts all three as empty lists, so they can be enumerated before anything is
 * assigned.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Parameter:IParameter
    {
        #region Public Properties
        public Parameter()
        {
            GroupList = new List<IGroup>();
            ParameterList = new List<IParameterInfo>();
            AssocParList = new List<IAssocPar>();
        }

        public IEnumerable<IGroup> GroupList { get; set; }

        public IEnumerable<IParameterInfo> ParameterList { get; set; }

        public IEnumerable<IAssocPar> AssocParList { get; set; }

        #endregion Public Properties
    }
}
