using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 NormalExchangeItem 類別。
    /// </summary>
    sealed class NormalExchangeItem : INormalExchangeItem
    {
        #region Public Constructors

        /// <summary>
        /// NormalExchangeItem 的建構式。
        /// </summary>
        public NormalExchangeItem()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// NormalExchangeItem 的 itemId 屬性
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 name 屬性
        /// </summary>
        public string Name
        {
            // Same culture rule as the other localized names. Only exact "zh-TW" or "zh-CN" picks
            // Chinese, otherwise English. It is worked out on every read, so it follows changes to
            // the UI culture at run time.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return NameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return NameCHS;
                }
                else
                {
                    return NameENG;
                }
            }
        }

        /// <summary>
        /// NormalExchangeItem 的 dataUnit 屬性，資料類型（位元/字節）
        /// </summary>
        public DataUnit DataUnit { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 wordBegin 屬性
        /// </summary>
        public long WordBegin { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 bitBegin 屬性
        /// </summary>
        public long BitBegin { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 length 屬性
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 NameENG 屬性。
        /// </summary>
        public string NameENG { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 NameCHT 屬性。
        /// </summary>
        public string NameCHT { get; set; }

        /// <summary>
        /// NormalExchangeItem 的 NameCHS 屬性。
        /// </summary>
        public string NameCHS { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public long Id { get; set; }
    }
}
