/*
 * Groups the combo sets that belong to one parameter ID.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IBitComboPar
    {
        ushort ParamId { get; }

        IEnumerable<IComboSet> ComboSets { get; }
    }
}
