using SolsaVel.Common.Define.Enum;
using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPhysicalPort
    {
        ushort Id { get; }
        InterfaceType Type { get; }
        List<IDataExchange> DataExchangeList { get; }
        List<ISupportProtocol> SupportProtocolList { get; }
        List<IFunctionCard> FunctionCardList { get; }
    }
}
