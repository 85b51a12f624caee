using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Product 的 HwDescr 類別。
    /// </summary>
    public class ProductHWDescr : IProductHWDescr
    {
        #region Public Constructors

        /// <summary>
        /// Product 的 HwDescr 類別建構式。
        /// </summary>
        public ProductHWDescr()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Product 的 HwDescr 類別屬性 'ItemId'。
        /// </summary>
        public int ItemId { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'Name'。
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'Name'(繁體中文)。
        /// </summary>
        public string Name_CHT { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'Name'(簡體中文)。
        /// </summary>
        public string Name_CHS { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'Location'。
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'Length'。
        /// </summary>
        public string Length { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'ContentName'。
        /// </summary>
        public string ContentName { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'ContentName'(繁體中文)。
        /// </summary>
        public string ContentName_CHT { get; set; }
        /// <summary>
        /// Product 的 HwDescr 類別屬性 'ContentName'(簡體中文)。
        /// </summary>
        public string ContentName_CHS { get; set; }

        #endregion Public Properties
    }
}
