/*
 * Carries init command data. Value starts as a zero-length byte array rather than null, and
 * AdaptAutomatically stays null until set.
 */
#region Using Directives

using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class InitCmdData : IInitCmdData
    {
        public InitCmdData()
        {
		    Value = new byte[0];
        }
        #region IInitCmdData member

        public byte[] Value { get; set; }

        public bool? AdaptAutomatically { get; set; }
        #endregion IInitCmdData member
    }
}
