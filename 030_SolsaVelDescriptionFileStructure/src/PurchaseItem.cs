/*
 * Holds one purchasable item: a catalog id, a name, and description and detail texts in three
 * languages. DescrName and DetailName each select one variant from the current UI culture at read
 * time.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class PurchaseItem : IPurchaseItem
    {
        #region Public Constructors

        public PurchaseItem()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 型錄 Id
        /// </summary>
        public uint Id { get; set; }
        /// <summary>
        /// 料號
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// -說明敘述。
        /// </summary>
        public string DescrName
        {
            get
            {
                // Only the exact culture names "zh-TW" and "zh-CN" select Chinese. For example,
                // under "en-US" or "zh-HK", DescrNameENG is returned.
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return DescrNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return DescrNameCHS;
                }
                else
                {
                    // Whichever variant is chosen is returned as it is, so a missing translation
                    // yields null, not the English text.
                    return DescrNameENG;
                }
            }
        }

        public string DescrNameENG { get; set; }

        public string DescrNameCHT { get; set; }

        public string DescrNameCHS { get; set; }
        /// <summary>
        /// - 商品名稱。
        /// </summary>
        public string DetailName
        {
            get
            {
                // Uses the same selection as DescrName, applied to the detail texts. The culture
                // is read on every access, so changing it changes the result.
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return DetailNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return DetailNameCHS;
                }
                else
                {
                    return DetailNameENG;
                }
            }

        }

        public string DetailNameENG { get; set; }

        public string DetailNameCHT { get; set; }

        public string DetailNameCHS { get; set; }

        #endregion Public Properties
    }
}
