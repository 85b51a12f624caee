using SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// Where a node is reached: the settings that a connector is made from.
    /// </summary>
    public abstract class ConnectorSource
    {
        public int SlaveID { get; set; }

        public int TimeoutMs { get; set; } = 3000;

        public int RetryCount { get; set; }

        /// <summary>
        /// The kind of link this source describes.
        /// </summary>
        public ConnectorType Type => this is TcpConnectorSource ? ConnectorType.TCP
            : this is UartConnectorSource ? ConnectorType.UART
            : ConnectorType.COMMGR;

        public abstract ConnectorSource Clone();

        public abstract IConnector CreateConnector();
    }
}
