/*
 * One combo-set item: a numeric ID, with name, index and group number kept as strings.
 */
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IItem
    {
        UInt16 ItemId { get; }

        String Name { get; }

        String Index { get; }

        String ItemGrpNo { get; }
    }
}
