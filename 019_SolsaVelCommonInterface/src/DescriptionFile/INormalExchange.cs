using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface INormalExchange
    {
        List<INormalExchangeItem> InputList { get; set; }
        List<INormalExchangeItem> OutputList { get; set; }
    }
}
