using System;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    /// <summary>
    /// Product list event arguments
    /// </summary>
    public class ProductListEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the product list item.
        /// </summary>
        public ProductListToolBoxItem ProductListItem
        { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductListEventArgs" /> class.
        /// </summary>
        /// <param name="productListData">The product list data.</param>
        public ProductListEventArgs(ProductListToolBoxItem productListData)
        {
            // May hold null; nothing here checks the argument.
            ProductListItem = productListData;
        }
    }
}
