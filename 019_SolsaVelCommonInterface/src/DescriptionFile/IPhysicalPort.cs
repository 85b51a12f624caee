/*
 * One physical port: its interface type and read-only lists of the data exchanges, protocols and
 * function cards that belong to it.
 */
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPhysicalPort
    {
        ushort Id { get; }
        InterfaceType Type { get; }
        IReadOnlyList<IDataExchange> DataExchangeList { get; }
        IReadOnlyList<ISupportProtocol> SupportProtocolList { get; }
        IReadOnlyList<IFunctionCard> FunctionCardList { get; }
    }
}
