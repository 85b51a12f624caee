using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// What a scan of the IO-Link master found on one port: whether a device answers there, and
    /// the identity the device reported.
    /// </summary>
    public class ScanPortInfo
    {
        public ScanPortInfo()
        {
        }

        public ScanPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; set; }

        public ScanStatus ScanStatus { get; set; } = new ScanStatus();

        public ScanInformation ScanInformation { get; set; } = new ScanInformation();
    }

    public class ScanStatus
    {
        public ScanDeviceStatus DeviceStatus { get; set; }
    }

    /// <summary>
    /// The identity of the device on a port.
    /// </summary>
    public class ScanInformation
    {
        public byte PortIndex { get; set; }

        public uint VendorId { get; set; }

        public uint DeviceId { get; set; }

        public byte RevisionId { get; set; }

        public string ProductId { get; set; } = string.Empty;

        /// <summary>
        /// The answer to a port read: port, revision, vendor id (word), device id (long), then the
        /// product id as ASCII up to the end or the first zero.
        /// </summary>
        public static ScanInformation Unpack(byte[] data)
        {
            return new ScanInformation
            {
                PortIndex = data[0],
                RevisionId = data[1],
                VendorId = DeviceSetting.Word(data, 2),
                DeviceId = DeviceSetting.Long(data, 4),
                ProductId = DeviceSetting.Ascii(data, 8, data.Length - 8),
            };
        }
    }
}
