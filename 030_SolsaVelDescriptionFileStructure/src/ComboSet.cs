/*
 * Groups items under a combo set id. The internal constructor starts Items as an empty list, and
 * only code in this assembly can construct a set directly.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class ComboSet: IComboSet
    {
        #region Internal Constructors

        internal ComboSet()
        {
            Items = new List<IItem>();
        }

        #endregion

        #region Public Properties
        public ushort ComboSetId { get; set; }

        public List<IItem> Items { get; set; }
        #endregion
    }
}
