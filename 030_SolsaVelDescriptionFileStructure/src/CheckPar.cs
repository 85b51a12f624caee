/*
 * Holds a check parameter's id and its name in three languages. Name returns the Traditional
 * Chinese, Simplified Chinese or English variant, chosen by the exact current UI culture name.
 */
using System.Globalization;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class CheckPar: ICheckPar
    {
        #region Public Constructors
        public CheckPar()
        {
        }
        #endregion

        #region Public Properties
        public ushort Id { get; set; }

        public string Name
        {
            get
            {
                // The culture is checked on each read, so a culture change takes effect without
                // rebuilding the object; any culture other than zh-TW or zh-CN yields NameENG.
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

        public string NameENG { get; set; }

        public string NameCHT { get; set; }

        public string NameCHS { get; set; }
        #endregion
    }
}
