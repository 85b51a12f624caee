/*
 * Identifies a device by vendor, product code and revision number, and always reports its file
 * type as ESI.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public class EsiDevice : IEsiDevice
    {
        public FileTypeCode Type => FileTypeCode.ESI;

        public uint VendorId { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }

        /// <summary>
        /// Two devices match only when all three numbers are equal, and a null argument gives
        /// false. Type is not compared.
        /// </summary>
        public bool Equals(IEsiDevice other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (VendorId == other.VendorId &&
                ProductCode == other.ProductCode &&
                RevisionNo == other.RevisionNo)
            {
                return true;
            }

            return false;
        }
    }
}
