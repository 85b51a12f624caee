/*
 * Describes one slot: a numeric id, a module id string, and a list of detailed module types.
 * TypeList has no default and is null until set.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Slot : ISlot
    {
        #region Public Constructors

        /// <summary>
        /// Slot的建構式。
        /// </summary>
        public Slot()
        { }

        #endregion Public Constructors

        #region Public Properties
        public ushort Id { get; set; }
        public string ModuleId { get; set; }

        public IEnumerable<DetailModuleType> TypeList { get; set; }
        #endregion Public Properties
    }
}
