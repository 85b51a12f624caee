/*
 * Describes one physical port of a mode: its id, its interface type, and lists of data exchanges,
 * supported protocols and function cards.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class PhysicalPort : IPhysicalPort
    {
        #region Public Constructors

        public PhysicalPort()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public ushort Id { get; set; }

        public InterfaceType Type { get; set; }

        /// <summary>
        /// The constructor creates none of these lists, so each is null until assigned, unlike the
        /// lists in Mode.
        /// </summary>
        public IReadOnlyList<IDataExchange> DataExchangeList { get; set; }

        public IReadOnlyList<ISupportProtocol> SupportProtocolList { get; set; }

        public IReadOnlyList<IFunctionCard> FunctionCardList { get; set; }

        #endregion Public Properties
    }
}
