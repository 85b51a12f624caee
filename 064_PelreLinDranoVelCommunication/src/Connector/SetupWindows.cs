using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    /// Edits the settings of a connector, the properties it shows under its categories.
    /// </summary>
    public class ConnectorSetupWindow : Form
    {
        public ConnectorSetupWindow(IConnector connector)
        {
            this.Text = connector.Name;
            this.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = connector });
        }
    }

    public class TcpClientSetupWindow : ConnectorSetupWindow
    {
        public TcpClientSetupWindow(TcpClient2Connector connector) : base(connector)
        {
        }
    }

    public class UartSetupWindow : ConnectorSetupWindow
    {
        public UartSetupWindow(UartConnector connector) : base(connector)
        {
        }
    }
}
