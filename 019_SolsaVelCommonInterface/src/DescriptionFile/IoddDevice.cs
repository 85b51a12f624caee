/*
 * Holds the IODD identity of a device (version, vendor ID, device ID and an optional product ID),
 * with the file type fixed to IODD.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public sealed class IoddDevice : IIoddDevice
    {
        public IoddDevice()
        {
        }

        /// <summary>
        /// productId defaults to null when omitted. The parameterless constructor leaves every
        /// field at its default.
        /// </summary>
        public IoddDevice(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId = null)
        {
            this.Version = iODDVersion;
            this.VendorId = vendorId;
            this.DeviceId = deviceId;
            this.ProductId = productId;
        }

        public FileTypeCode Type
        {
            get { return FileTypeCode.IODD; }
        }

        public IoddVersion Version { get; set; }

        /// <summary>
        /// Device ID
        /// </summary>
        public uint DeviceId { get; set; }

        /// <summary>
        /// Vendor ID
        /// </summary>
        public uint VendorId { get; set; }

        /// <summary>
        /// Product ID
        /// </summary>
        public string ProductId { get; set; }
    }
}
