/*
 * Mutable holder for one product entry in a device view: vendor name, detailed module type,
 * product name, numeric device ID and icon. All of it is documented on IDeviceViewProductInfo.
 */
using SolsaVel.Define.Enum;
using System.Drawing;

namespace SolsaVel.Common.Interface.ProductList
{
    public sealed class DeviceViewProductInfo : IDeviceViewProductInfo
    {
        /// <inheritdoc />
        public string VendorName { get; set; }

        /// <inheritdoc />
        public DetailModuleType ProductType { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public int DeviceId { get; set; }

        /// <inheritdoc />
        public Image ProductIcon { get; set; }
    }
}
