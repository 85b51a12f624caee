namespace SolsaVel.Common.Communication.ConnectorSource
{
    public partial class CommgrConnectorSource
    {
        /// <summary>
        /// The interface the communication manager's driver uses (the value of ConInterface).
        /// </summary>
        public enum Interface
        {
            Serial,
            Ethernet,
            Usb,
        }

        /// <summary>
        /// The computer's own address on the driver's Ethernet card.
        /// </summary>
        public string LocalIp { get; set; } = string.Empty;

        /// <summary>
        /// Whether the driver reaches its device by an IP address (an Ethernet driver), so the
        /// address choice applies.
        /// </summary>
        public bool IsShowIpAddress => ConInterface == (int)Interface.Ethernet;
    }
}
