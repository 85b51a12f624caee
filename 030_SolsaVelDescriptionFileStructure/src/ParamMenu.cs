/*
 * Holds one parameter menu: a long id, names in three languages, and its list of ParamRW entries.
 * Name picks a language variant from the current UI culture.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// IIoT的ParamMenu 類別。
    /// </summary>
    sealed class ParamMenu : IParamMenu
    {
        #region Public Properties
        /// <summary>
        /// ParamMenu的Id屬性
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// ParamMenu的 Name屬性
        /// </summary>
        public string Name
        {
            get
            {
                // The culture is re-evaluated on each read. Only an exact "zh-TW" or "zh-CN"
                // chooses Chinese text, all other cultures return NameENG, and a null variant is
                // not replaced.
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
        /// ParamMenu的 NameENG屬性
        /// </summary>
        public string NameENG { get; set; }

        /// <summary>
        /// ParamMenu的 NameCHT屬性
        /// </summary>
        public string NameCHT { get; set; }

        /// <summary>
        /// ParamMenu的 NameCHS屬性
        /// </summary>
        public string NameCHS { get; set; }

        /// <summary>
        /// No constructor sets this list, so it is null until assigned; readers cannot count on an
        /// empty list.
        /// </summary>
        public IReadOnlyList<IParamRW> ParamRwList { get; set; }

        #endregion Public Properties
    }
}
