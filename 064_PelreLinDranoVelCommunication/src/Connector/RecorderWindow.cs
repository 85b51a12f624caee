using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    /// The traffic of a connector as it goes by.
    /// </summary>
    public class Recorder
    {
    }

    /// <summary>
    /// Shows each block that the connector sends and receives, in hexadecimal.
    /// </summary>
    public class RecorderWindow : Form
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill };
        private readonly IConnector connector;

        public RecorderWindow(IConnector connector)
        {
            this.connector = connector;
            this.Text = connector.Name;
            this.Controls.Add(list);
            connector.DataSended += OnDataSended;
            connector.DataReceived += OnDataReceived;
            this.FormClosed += (s, e) =>
            {
                connector.DataSended -= OnDataSended;
                connector.DataReceived -= OnDataReceived;
            };
        }

        private void OnDataSended(object sender, byte[] data)
        {
            Add("TX " + BitConverter.ToString(data));
        }

        private void OnDataReceived(object sender, byte[] data)
        {
            Add("RX " + BitConverter.ToString(data));
        }

        private void Add(string line)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<string>(Add), line);
                return;
            }
            list.Items.Add(line);
        }
    }
}
