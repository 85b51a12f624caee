/*
 * A short product summary for display: vendor, type and name text, a long device id and an icon
 * image.
 */
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IProductInfo
    {
        string VendorName { get; }

        string ProductType { get; }

        string ProductName { get; }

        long DeviceId { get; }

        Image ProductIcon { get; }
    }
}
