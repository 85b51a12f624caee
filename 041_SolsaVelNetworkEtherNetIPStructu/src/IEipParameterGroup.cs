/*
 * Pairs a parameter group type with the read-only list of items shown under it.
 */
using SolsaVel.Common.Interface.EIP;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IEipParameterGroup
    {
        // Properties...
        EipParameterGroupType GroupType { get; }
        IReadOnlyList<IEipParameterItem> Items { get; }
    }
}
