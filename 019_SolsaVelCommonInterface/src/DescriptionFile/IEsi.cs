/*
 * Identifies a device by vendor ID, product code and revision number, each held as a 32-bit value.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEsi
    {
        UInt32 VendorId { get; }

        UInt32 ProductCode { get; }

        UInt32 RevisionNo { get; }
    }
}
