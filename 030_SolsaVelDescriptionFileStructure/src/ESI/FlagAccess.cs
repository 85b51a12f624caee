/*
 * Holds the access flags of an ESI entry. Value starts as Undefined, and both restrictions start
 * null, which marks them as not given rather than as any restriction value.
 */
#region Using Directives
using SolsaVel.Common.Interface.DescriptionFile.ESI;
#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class FlagAccess : IFlagAccess
    {
        public FlagAccess()
        {
            Value = AccessType.Undefined;
            ReadRestriction = null;
            WriteRestriction = null;
        }
        #region IFlagAccess Members
        public AccessType Value { get; set;  }
        public AccessRestriction? ReadRestriction { get; set; }
        public AccessRestriction? WriteRestriction { get; set; }
        #endregion
    }
}
