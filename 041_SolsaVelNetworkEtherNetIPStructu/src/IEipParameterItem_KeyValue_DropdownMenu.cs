using System.Collections.Generic;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// Options pair display text with the value that is actually stored.
    /// </summary>
    public interface IEipParameterItem_KeyValue_DropdownMenu : IEipParameterItem_KeyValue
    {
        // Properties...
        IList<KeyValuePair<string, string>> Options { get; }
    }
}
