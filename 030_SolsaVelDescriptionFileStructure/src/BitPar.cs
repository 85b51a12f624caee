/*
 * Holds one bit-level parameter entry: id, size and field, limits and default kept as strings, and
 * names and label names in three languages. Name and LabelName each pick one language variant from
 * the current UI culture on every read, so the same object returns different text when the culture
 * changes.
 */
using System.Globalization;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class BitPar: IBitPar
    {
        #region Public Constructors

        public BitPar()
        { }

        #endregion Public Constructors

        #region Public Properties
        public ushort Id { get; set; }

        /// <summary>
        /// - 功能名稱。
        /// </summary>
        public string Name
        {
            get
            {
                // The culture name is compared exactly and case-sensitively, so only "zh-TW" and
                // "zh-CN" select Chinese text; a culture such as "zh-HK" or "en-US" falls through
                // to NameENG.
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
                    // There is no fallback between languages: if the chosen variant is null, null
                    // is returned even when another language is set.
                    return NameENG;
                }
            }
        }

        /// <summary>
        /// - Label名稱。
        /// </summary>
        public string LabelName
        {
            get
            {
                // Uses the same culture selection as Name, applied to the label texts.
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return LabelNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return LabelNameCHS;
                }
                else
                {
                    return LabelNameENG;
                }
            }
        }

        public string LabelNameENG { get; set; }

        public string LabelNameCHT { get; set; }

        public string LabelNameCHS { get; set; }

        public ushort Size { get; set; }

        public ushort Field { get; set; }

        public string Max { get; set; }

        public string Min { get; set; }

        public string Default { get; set; }

        public string FieldAttr { get; set; }

        public string NameENG { get; set; }

        public string NameCHT { get; set; }

        public string NameCHS { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public string BitAttr { get; set; }
    }
}
