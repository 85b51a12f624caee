/*
 * A count plus a read-only list of purchase items; Count is held apart from the list.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPurchaseType
    {
        uint Count { get; }
        IReadOnlyList<IPurchaseItem> PurchaseItemList { get; }
    }
}
