/*
 * Maps one numeric id to a parameter number string for a CSV file entry.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    public class CsvFileItem: ICsvFileItem
    {
        #region Public Properties

        public uint Id { get; set; }

        public string ParamNo { get; set; }

        #endregion
    }
}
