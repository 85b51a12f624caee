/*
 * Pairs a numeric id with a protocol type. The constructor assigns nothing, so ProtocolType holds
 * the enum's default value until it is set.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class SupportProtocol : ISupportProtocol
    {
        #region Public Constructors

        public SupportProtocol()
        {

        }
        #endregion Public Constructors

        #region Public Properties

        public ushort Id { get; set; }

        public ProtocolType ProtocolType { get; set; }

        #endregion Public Properties
    }
}
