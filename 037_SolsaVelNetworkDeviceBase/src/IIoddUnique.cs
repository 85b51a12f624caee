using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 代表用來唯一判斷 iodd 內容的組合。
    /// </summary>
    public interface IIoddUnique
    {
        /// <summary>
        /// Gets the version.
        /// </summary>
        IoddVersion Version { get; }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        uint DeviceId { get; }

        /// <summary>
        /// Gets the vendor id.
        /// </summary>
        uint VendorId { get; }

        /// <summary>
        /// Gets the product id.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        string ProductName { get; }
    }
}
