using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Input and output exchange item lists, read-only to consumers but replaceable through the
    /// setters.
    /// </summary>
    public interface INormalExchange
    {
        IReadOnlyList<INormalExchangeItem> InputList { get; set; }
        IReadOnlyList<INormalExchangeItem> OutputList { get; set; }
    }
}
