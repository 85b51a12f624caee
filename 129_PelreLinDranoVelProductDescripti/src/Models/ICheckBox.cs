using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// Specifies the interface for check box.
    /// </summary>
    public interface ICheckBox
    {
        /// <summary>
        /// Option labels, languages converter.
        /// </summary>
        Dictionary<LanguageType, string> LabelNames { get; }
    }
}
