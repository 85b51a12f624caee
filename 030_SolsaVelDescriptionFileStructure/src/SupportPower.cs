/*
 * Links a numeric id to a power id string. Id defaults to zero and PowerId to null until they are
 * set.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class SupportPower : ISupportPower
    {
        #region Public Constructors

        public SupportPower()
        {
        }

        #endregion Public Constructors

        #region Public Properties
        public ushort Id { get; set; }

        public string PowerId { get; set; }
        #endregion Public Properties
    }
}
