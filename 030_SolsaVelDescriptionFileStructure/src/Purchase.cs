/*
 * Holds a purchase group with an edit flag and cable and board entries. The constructor clears
 * IsEdit and gives Cable and Board their own PurchaseType instances, each with a zero count and an
 * empty item list.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Purchase : IPurchase
    {
        #region Public Constructors

        public Purchase()
        {
            IsEdit = false;
            Cable = new PurchaseType();
            Board = new PurchaseType();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool IsEdit { get; set; }

        public IPurchaseType Cable { get; set; }

        public IPurchaseType Board { get; set; }
        #endregion Public Properties
    }
}
