/*
 * Pairs a CSV file name with its parameter items. FileItemList has no default and stays null until
 * it is assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    public class CsvFileInfo: ICsvFileInfo
    {
        #region Public Properties

        public string FileName { get; set; }

        public IEnumerable<ICsvFileItem> FileItemList { get; set; }

        #endregion
    }
}
