/*
 * Holds the list of CSV file descriptions. The list has no default and is null until it is
 * assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    public class CsvInfo: ICsvInfo
    {
        #region Public Properties

        public IEnumerable<ICsvFileInfo> FileInfoList { get; set; }

        #endregion
    }
}
