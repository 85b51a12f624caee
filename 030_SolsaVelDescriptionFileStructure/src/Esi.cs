/*
 * Holds the vendor id, product code and revision number of an ESI description entry, each an
 * unsigned 32-bit value that defaults to zero.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    sealed class Esi: IEsi
    {
        #region Public Constructors

        public Esi()
        {
            
        }

        #endregion Public Constructors

        #region Public Properties

        public uint VendorId { get; set; }

        public uint ProductCode { get; set; }

        public uint RevisionNo { get; set; }
        #endregion Public Properties
    }
}
