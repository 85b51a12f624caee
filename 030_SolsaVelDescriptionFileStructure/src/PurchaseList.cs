/*
 * Groups three purchase groups. The constructor gives each group its own new Purchase, so every
 * group starts with IsEdit false and empty cable and board entries.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class PurchaseList : IPurchaseList
    {
        #region Public Properties
        /// <summary>
        /// 耗材
        /// </summary>
        public IPurchase Relay { get; set; }
        /// <summary>
        /// 零件
        /// </summary>
        public IPurchase Transistor { get; set; }
        /// <summary>
        /// 必需品
        /// </summary>
        public IPurchase NecessaryItems { get; set; }
        #endregion Public Properties

        public PurchaseList()
        {
            // Separate instances keep edits to one group from appearing in another.
            Relay = new Purchase();
            Transistor = new Purchase();
            NecessaryItems = new Purchase();
        }
    }
}
