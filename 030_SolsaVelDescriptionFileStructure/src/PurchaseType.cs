using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// PurchaseType 的 類別。
    /// </summary>
    sealed class PurchaseType : IPurchaseType
    {
        #region Public Constructors

        /// <summary>
        /// PurchaseType的建構式。
        /// </summary>
        public PurchaseType()
        {
            // Count is set on its own and is not tied to the size of PurchaseItemList.
            Count = 0;
            PurchaseItemList = new List<IPurchaseItem>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Type 的 Count屬性。
        /// </summary>
        public uint Count { get; set; }

        /// <summary>
        /// Type 的 PurchaseItemList屬性。
        /// </summary>
        public IReadOnlyList<IPurchaseItem> PurchaseItemList { get; set; }

        #endregion Public Properties
    }
}
