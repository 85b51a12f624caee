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

        public ConnectorSource DataSource { get; set; }

        public int SlaveID => DataSource.SlaveID;

        public IConnector GetConnector() => DataSource.CreateConnector();
    }
}
