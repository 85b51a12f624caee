using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// A node reached through the communication manager's driver.
    /// </summary>
    public partial class CommgrConnectorSource : ConnectorSource, INotifyPropertyChanged
    {
        /// <summary>
        /// A new source starts on the manager's first driver.
        /// </summary>
        public CommgrConnectorSource()
        {
            TargetIpAddressInfo = new IpAddressInfo();
            var names = new List<string>();
            CommgrSetInfo.GetDriverNameList(ref names);
            DriverName = names.FirstOrDefault();
        }

        public int DriverId { get; set; }

        private string driverName;

        /// <summary>
        /// The driver's name (as the Communication Setting dialog picks it); a driver that the manager has set up
        /// also gives its ID and interface.
        /// </summary>
        public string DriverName
        {
            get => driverName;
            set
            {
                driverName = value;
                int id = DriverId;
                if (CommgrSetInfo.GetDriverIdByDriverName(value, ref id) && CommgrSetInfo.GetDriverType(id, out var driverInterface))
                {
                    DriverId = id;
                    ConInterface = (int)(driverInterface == CommgrSetInfo.DriverInterface.SerialType ? Interface.Serial
                        : driverInterface == CommgrSetInfo.DriverInterface.USBType ? Interface.Usb : Interface.Ethernet);
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DriverName)));
            }
        }

        private IpAddressInfo targetIpAddressInfo;

        public IpAddressInfo TargetIpAddressInfo
        {
            get => targetIpAddressInfo;
            set
            {
                targetIpAddressInfo = value;
                value.DisplayNameChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TargetIpAddressInfo)));
            }
        }

        /// <summary>Raised when the driver or the target address changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The comment the manager keeps for the target address (the action dialog's Label).</summary>
        public string RemoteComment => CommgrSetInfo.GetRemoteComment(DriverId, TargetIpAddressInfo);

        /// <summary>The device type the manager keeps for the target address (the action dialog's Type).</summary>
        public string RemoteDeviceTypeStr => CommgrSetInfo.GetRemoteDeviceTypeStr(DriverId, TargetIpAddressInfo);

        public bool IsNnu { get; set; }

        public int ComNumber { get; set; }

        public int ConInterface { get; set; }

        public int FirstStation { get; set; }

        public string EthCardName { get; set; }

        public string EthCardMacAddress { get; set; }

        public override ConnectorSource Clone()
        {
            var clone = (CommgrConnectorSource)MemberwiseClone();
            clone.PropertyChanged = null;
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
                DisplayNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised when the address is set by its display name (a binding to DisplayName follows it).</summary>
        public event EventHandler DisplayNameChanged;
    }
}
