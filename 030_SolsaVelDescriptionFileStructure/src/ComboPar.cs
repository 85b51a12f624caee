/*
 * Holds one combo parameter choice: an id, an index and an item group number kept as strings, and
 * a name in three languages from which Name picks by the current UI culture.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class ComboPar: IComboPar
    {
        #region Public Constructors
        public ComboPar()
        {
        }

        #endregion Public Constructors

        #region Public Properties
        public ushort Id { get; set; }

        public string Name
        {
            get
            {
                // Only the exact names "zh-TW" and "zh-CN" choose Chinese. For example, under
                // "zh-SG" NameENG is returned, and a chosen variant that is null is returned as
                // null.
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

        public string Index { get; set; }

        public string ItemGrpNo { get; set; }

        public string NameENG { get; set; }

        public string NameCHT { get; set; }

        public string NameCHS { get; set; }
        #endregion Public Properties
    }
}
