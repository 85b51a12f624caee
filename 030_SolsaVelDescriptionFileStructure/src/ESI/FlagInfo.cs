/*
 * Groups an access descriptor with a PDO mapping kind. PdoMapping starts as None, and Access stays
 * null until assigned.
 */
#region Using Directives
using SolsaVel.Common.Interface.DescriptionFile.ESI;
#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class FlagInfo : IFlagInfo
    {
        public FlagInfo()
        {
            PdoMapping = PdoMappingType.None;
        }
        #region IFlagInfo Members
        public IFlagAccess Access { get; set;  }
        public PdoMappingType PdoMapping { get; set;  }
        #endregion
    }
}
