/*
 * Mutable product entry for a network view. It holds vendor and product-type codes with their
 * names, product code, major and minor revision, device ID and icon, all documented on
 * IEipNetworkViewProductInfo.
 */
using System.Drawing;

namespace SolsaVel.Common.Interface.ProductList
{
    public sealed class EipNetworkViewProductInfo : IEipNetworkViewProductInfo
    {
        /// <inheritdoc />
        public ushort VendorCode { get; set; }

        /// <inheritdoc />
        public string VendorName { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public int DeviceId { get; set; }

        /// <inheritdoc />
        public Image ProductIcon { get; set; }

        /// <inheritdoc />
        public ushort ProductTypeCode { get; set; }

        /// <inheritdoc />
        public string ProductTypeName { get; set; }

        /// <inheritdoc />
        public ushort ProductCode { get; set; }

        /// <inheritdoc />
        public ushort MajRev { get; set; }

        /// <inheritdoc />
        public ushort MinRev { get; set; }

        /// <summary>
        /// Has no inherited documentation, unlike its neighbours. The class stores the name as
        /// given and never checks that such a file exists.
        /// </summary>
        public string FileName { get; set; }
    }
}
