/*
 * Holds a parameter id and its combo sets. The constructor starts ComboSets as an empty list, so
 * it can be enumerated before any list is assigned.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class BitComboPar: IBitComboPar
    {
        #region Internal Constructors
        internal BitComboPar()
        {
            ComboSets = new List<IComboSet>();
        }
        #endregion

        #region Public Properties
        public ushort ParamId { get; set; }

        public IEnumerable<IComboSet> ComboSets { get; set; }
        #endregion
    }
}
