using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// Specifies the interface for combo box.
    /// </summary>
    public interface IComboBox
    {
        /// <summary>
        /// Available item collection.
        /// </summary>
        List<ComboItemModel> ComboItemList { get; }
    }
}
