using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Product 類別。
    /// </summary>
    public class Product : IProduct
    {
        #region Public Constructors

        /// <summary>
        /// Product 的建構式。
        /// </summary>
        public Product()
        {
            // ProductInformation is created here so callers can read it without a null check even
            // when the file gives no product data.
            this.ProductInformation = new ProductInformation();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Product 的 ProductInformation 類別屬性。
        /// </summary>
        public IProductInformation ProductInformation { get; set; }

        #endregion Public Properties
    }
}
