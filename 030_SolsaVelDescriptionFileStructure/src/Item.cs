/*
 * Holds one selectable item: an id, an index and an item group number as strings, and names in
 * three languages. ComboSet collects these items.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Globalization;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Item: IItem
    {
        #region Public Constructors
        public Item()
        { }

        #endregion Public Constructors

        #region Public Properties
        public ushort ItemId { get; set; }

        public string Name
        {
            get
            {
                // Only "zh-TW" and "zh-CN" select Chinese names; every other UI culture returns
                // NameENG. A null variant is returned without falling back to another language.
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
