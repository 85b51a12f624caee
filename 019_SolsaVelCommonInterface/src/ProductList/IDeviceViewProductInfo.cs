/*
 * Declares three read-only product descriptions, one each for the device view, the EIP network
 * view and the ESI network view. Every member has only a getter, so consumers can read these
 * values but cannot change them through the interfaces. The three types share no base interface
 * and do not reference one another.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.ProductList
{
    public interface IDeviceViewProductInfo
    {
        string VendorName { get; }

        SolsaVel.Define.Enum.DetailModuleType ProductType { get; }

        string ProductName { get; }

        int DeviceId { get; }

        System.Drawing.Image ProductIcon { get; }
    }


    public interface IEipNetworkViewProductInfo
    {
        ushort VendorCode { get; }

        string VendorName { get; }

        string ProductName { get; }

        int DeviceId { get; }

        System.Drawing.Image ProductIcon { get; }


        /// <summary>
        /// The product type is given both as a numeric code and as a display name.
        /// </summary>
        ushort ProductTypeCode { get; }

        string ProductTypeName { get; }

        ushort ProductCode { get; }

        /// <summary>
        /// Major and minor revision are kept as separate 16-bit values.
        /// </summary>
        ushort MajRev { get; }

        ushort MinRev { get; }

        string FileName { get; }
    }


    public interface IEsiNetworkViewProductInfo
    {
        int DiaDeviceId { get; }

        string GroupName { get; }

        System.Drawing.Image GroupImage { get; }

        bool IsHideType { get; }

        string Physics { get; }

        uint ProductCode { get; }

        string ProductDescription { get; }

        System.Drawing.Image ProductImage { get; }

        string ProductName { get; }

        uint ProductRevisionNo { get; }

        uint VendorId { get; }

        System.Drawing.Image VendorImage { get; }

        string VendorName { get; }

        bool HasSubDevice { get; }
    }
}
