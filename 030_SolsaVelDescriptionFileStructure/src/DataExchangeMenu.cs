/*
 * Holds one data exchange menu entry: a long id, names in three languages, and the data exchange
 * it refers to. Name chooses among NameCHT, NameCHS and NameENG from the current UI culture on
 * each read.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class DataExchangeMenu : IDataExchangeMenu
    {
        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DataExchangeMenu()
        {
        }

        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// DataExchangeMenu的Id屬性
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// DataExchangeMenu的 Name屬性
        /// </summary>
        public string Name
        {
            get
            {
                // The culture name must match exactly and case-sensitively: "zh-TW" gives NameCHT,
                // "zh-CN" gives NameCHS, and anything else, including the neutral "zh", gives
                // NameENG.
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
                    // The chosen variant is returned as it is, so an unset English name yields
                    // null rather than another language.
                    return NameENG;
                }
            }
        }

        /// <summary>
        /// DataExchangeMenu的 NameENG屬性
        /// </summary>
        public string NameENG { get; set; }

        /// <summary>
        /// DataExchangeMenu的 NameCHT屬性
        /// </summary>
        public string NameCHT { get; set; }

        /// <summary>
        /// DataExchangeMenu的 NameCHS屬性
        /// </summary>
        public string NameCHS { get; set; }

        /// <summary>
        /// DataExchangeMenu的 DataExchange屬性
        /// </summary>
        public IDataExchange DataExchange { get; set; }

        #endregion Public Properties
    }
}
