using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Protocol下的EDS屬性。
    /// </summary>
    sealed class Eds : IEds
    {
        #region Public Constructors

        /// <summary>
        /// Eds 的建構式。
        /// </summary>
        public Eds()
        { }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Eds下 ,設備廠商ID
        /// </summary>
        public ushort VendCode { get; set; }

        /// <summary>
        /// Eds下 ,ProductType
        /// </summary>
        public ushort ProdType { get; set; }

        /// <summary>
        /// Eds下 ,ProdCode
        /// </summary>
        public ushort ProdCode { get; set; }

        /// <summary>
        /// Eds屬性下,Major Revision
        /// </summary>
        public byte MajRev { get; set; }

        /// <summary>
        /// Eds屬性下,Minor Revision
        /// </summary>
        public byte MinRev { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public ushort Id { get; set; }
    }
}
