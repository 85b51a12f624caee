/*
 * Top level of a three-tier parameter grouping: an IGroup holds ISub1Group items, and those hold
 * ISub2Group items.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IGroup :IGroupBase
    {
        ushort Id { get; }
        string AdvParamNo { get; }
        string HidParamNo { get; }
        List<ISub1Group> Sub1GroupList { get; }

    }
}
