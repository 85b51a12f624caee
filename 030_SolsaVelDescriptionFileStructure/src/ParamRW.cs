/*
 * Holds one parameter read/write entry: id, name, read and write function strings, area code,
 * parameter number, address, checksum and write limit.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class ParamRW : IParamRW
    {
        #region Public Constructors

        public ParamRW()
        { }

        #endregion Public Constructors

        #region Public Properties

        public ushort Id { get; set; }

        public string Name { get; set; }

        public string ReadFunc { get; set; }

        public string WriteFunc { get; set; }

        public string AreaCode { get; set; }

        public string ParamNo { get; set; }
        #endregion Public Properties

        // Members of the interface that the file does not set.
        public string Address { get; set; }

        /// <summary>
        /// Checksum and WriteLimit are kept as strings with no default, so they are null until set.
        /// </summary>
        public string Checksum { get; set; }

        public string WriteLimit { get; set; }
    }
}
