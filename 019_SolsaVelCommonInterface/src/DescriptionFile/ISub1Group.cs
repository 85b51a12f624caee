/*
 * Middle tier of the parameter group tree, holding ISub2Group items.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ISub1Group :IGroupBase
    {
        ushort Id { get; }
        List<ISub2Group> Sub2GroupList { get; }

    }
}
