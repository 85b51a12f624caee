/*
 * Exposes a List, not a read-only view, so callers may change its entries.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IEnumN
    {
        List<IEnum> EnumList { get; }
    }
}
