using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Holds identity fields from an EDS description file. The values are plain longs and are not
    /// range-checked.
    /// </summary>
    public sealed class EdsDevice : IEdsDevice
    {
        #region Implement Interface

        public FileTypeCode Type
        {
            get { return FileTypeCode.EDS; }
        }

        /// <summary>
        /// Vendor Code
        /// </summary>
        public long VendCode { get; set; }

        /// <summary>
        /// Product Type
        /// </summary>
        public long ProdType { get; set; }

        /// <summary>
        /// Product Code
        /// </summary>
        public long ProdCode { get; set; }

        /// <summary>
        /// Major revision
        /// </summary>
        public long MajRev { get; set; }

        /// <summary>
        /// Minor revision
        /// </summary>
        public long MinRev { get; set; }

        #endregion
    }
}
