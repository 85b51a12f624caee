using System.Net;
using SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// A node reached through the communication manager's driver.
    /// </summary>
    public partial class CommgrConnectorSource : ConnectorSource
    {
        public int DriverId { get; set; }

        public string DriverName { get; set; }

        public IpAddressInfo TargetIpAddressInfo { get; set; } = new IpAddressInfo();

        public bool IsNnu { get; set; }

        public int ComNumber { get; set; }

        public int ConInterface { get; set; }

        public int FirstStation { get; set; }

        public string EthCardName { get; set; }

        public string EthCardMacAddress { get; set; }

        public override ConnectorSource Clone()
        {
            var clone = (CommgrConnectorSource)MemberwiseClone();
            clone.TargetIpAddressInfo = new IpAddressInfo { IpAddress = TargetIpAddressInfo.IpAddress, Port = TargetIpAddressInfo.Port };
            return clone;
        }

        public override IConnector CreateConnector()
        {
            // A source whose address is not set yet (a new project's) makes a connector to no address (0.0.0.0).
            var bytes = string.IsNullOrEmpty(TargetIpAddressInfo.IpAddress) ? new byte[4] : IPAddress.Parse(TargetIpAddressInfo.IpAddress).GetAddressBytes();
            uint ipAddressNumber = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
            return new COMMGR((ushort)DriverId, ipAddressNumber, (ushort)TargetIpAddressInfo.Port, TimeoutMs);
        }
    }

    /// <summary>
    /// An address and port, shown as "address:port".
    /// </summary>
    public class IpAddressInfo
    {
        public IpAddressInfo()
        {
        }

        /// <summary>
        /// The address read back from its display name ("address:port").
        /// </summary>
        public IpAddressInfo(string ipAddress, int port)
        {
            IpAddress = ipAddress;
            Port = port;
        }

        public IpAddressInfo(string displayName)
        {
            DisplayName = displayName;
        }

        public string IpAddress { get; set; } = string.Empty;

        public int Port { get; set; }

        public string DisplayName
        {
            get => $"{IpAddress}:{Port}";
            set
            {
                var parts = value.Split(':');
                IpAddress = parts[0];
                Port = parts.Length > 1 && int.TryParse(parts[1], out var port) ? port : Port;
            }
        }
    }
}
