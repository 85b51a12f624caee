using System.Collections.Generic;
using SolsaVel.Network.EtherNetIP.Structure;

namespace SolsaVel.Communication.Eip.EIPParameterDataSource
{
    /// <summary>
    /// The items that one upload of a parameter group read from the device.
    /// </summary>
    public class EipParameterGroup : IEipParameterGroup
    {
        internal readonly List<IEipParameterItem> _items = new List<IEipParameterItem>();

        public EipParameterGroup(EipParameterGroupType type)
        {
            GroupType = type;
        }

        public EipParameterGroupType GroupType { get; }

        public IReadOnlyList<IEipParameterItem> Items { get { return _items; } }
    }
}
