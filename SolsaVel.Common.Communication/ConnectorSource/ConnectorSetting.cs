using System;
using System.ComponentModel;
using SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// The communication setting of a node: the source it is reached through.
    /// </summary>
    public class ConnectorSetting
    {
        public ConnectorSetting()
        {
            DataSource = new CommgrConnectorSource();
        }

        public ConnectorSetting(ConnectorSetting connectorSetting)
        {
            DataSource = connectorSetting.DataSource.Clone();
        }

        private ConnectorSource dataSource;

        public ConnectorSource DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is INotifyPropertyChanged old)
                    old.PropertyChanged -= DataSource_PropertyChanged;
                dataSource = value;
                if (value is INotifyPropertyChanged source)
                    source.PropertyChanged += DataSource_PropertyChanged;
                DataSource_PropertyChanged(value, null);
            }
        }

        /// <summary>
        /// Raised when the source, or a setting of it that Description shows, changes: the status bar's caption, bound to
        /// Description, follows it (a binding listens to the "Changed" event of its property).
        /// </summary>
        public event EventHandler DescriptionChanged;

        private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e) => DescriptionChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Puts the communication-manager source with its default settings in place.
        /// </summary>
        public void SetSourceToCommgrDefault()
        {
            DataSource = new CommgrConnectorSource();
        }

        public int SlaveID => DataSource.SlaveID;

        /// <summary>
        /// Whether the node is reached through a simulator driver of the communication manager
        /// (read by the AS device view, 006, which refuses scans on it).
        /// </summary>
        public bool IsSimulator => DataSource is CommgrConnectorSource commgr && (commgr.DriverName ?? string.Empty).IndexOf("Simulator", System.StringComparison.OrdinalIgnoreCase) >= 0;

        public IConnector GetConnector() => DataSource.CreateConnector();

        /// <summary>
        /// Where the node is reached, as the status bar shows it.
        /// </summary>
        public string Description
        {
            get
            {
                switch (DataSource)
                {
                    case TcpConnectorSource tcp:
                        return $"TCP {tcp.IpAddressString}:{tcp.Port}";
                    case CommgrConnectorSource commgr:
                        return $"{commgr.DriverName} {commgr.TargetIpAddressInfo.DisplayName}";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Whether the setting names a place to reach: a TCP source needs an IP address, a
        /// communication-manager source a driver.
        /// </summary>
        public (bool Flag, string ErrorMessage) IsSettingValid()
        {
            switch (DataSource)
            {
                case TcpConnectorSource tcp:
                    return System.Net.IPAddress.TryParse(tcp.IpAddressString, out _)
                        ? (true, string.Empty)
                        : (false, $"Invalid IP address: {tcp.IpAddressString}");
                case CommgrConnectorSource commgr:
                    return string.IsNullOrEmpty(commgr.DriverName) && commgr.DriverId <= 0
                        ? (false, "No communication driver is set.")
                        : (true, string.Empty);
                default:
                    return (false, "No communication setting.");
            }
        }
    }
}
