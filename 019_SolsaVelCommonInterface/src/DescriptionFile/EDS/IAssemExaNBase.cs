/*
 * Assembly whose MemberList, hiding the base list, holds IAssemExaNMember items.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IAssemExaNBase : IAssemNBase
    {
        IReadOnlyList<IAssemExaNMember> MemberList { get;}
    }
}
