/*
 * Vendor and product code pair of a slave, comparable through IEquatable.
 */
using System;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface ISlaveDeviceInfo : IEquatable<ISlaveDeviceInfo>
    {
        uint VendorId { get; set; }
        uint ProductCode { get; set; }
    }
}
