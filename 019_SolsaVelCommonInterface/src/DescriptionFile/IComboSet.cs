/*
 * One combo set: its ID and the mutable list of items it holds.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IComboSet
    {
        ushort ComboSetId { get; }

        List<IItem> Items { get; }
    }
}
