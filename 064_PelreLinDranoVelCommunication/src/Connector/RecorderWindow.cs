using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    /// The traffic of a connector as it goes by.
    /// </summary>
    public class Recorder
    {
        /// <summary>One block as it went by, with the time it was seen.</summary>
        public class RecordData
        {
            public DateTime Time { get; set; }
            public byte[] Buffer { get; set; }
        }

        private readonly IConnectorBase connector;
        private readonly int sendCapacity;
        private readonly int receiveCapacity;

        public Recorder()
        {
        }

        /// <summary>Records the connector's traffic, keeping the latest blocks up to each capacity.</summary>
        public Recorder(IConnectorBase connector, int sendCapacity, int receiveCapacity)
        {
            this.connector = connector;
            this.sendCapacity = sendCapacity;
            this.receiveCapacity = receiveCapacity;
            if (connector != null)
            {
                connector.DataSended += (s, data) => Add(SendList, this.sendCapacity, data, SendChanged);
                connector.DataReceived += (s, data) => Add(ReceiveList, this.receiveCapacity, data, ReceiveChanged);
            }
        }

        public System.Collections.Generic.List<RecordData> SendList { get; } = new System.Collections.Generic.List<RecordData>();
        public System.Collections.Generic.List<RecordData> ReceiveList { get; } = new System.Collections.Generic.List<RecordData>();

        public event EventHandler<RecordData> SendChanged;
        public event EventHandler<RecordData> ReceiveChanged;

        private void Add(System.Collections.Generic.List<RecordData> list, int capacity, byte[] data, EventHandler<RecordData> changed)
        {
            var record = new RecordData { Time = DateTime.Now, Buffer = data };
            lock (list)
            {
                list.Add(record);
                if (capacity > 0 && list.Count > capacity)
                    list.RemoveAt(0);
            }
            changed?.Invoke(this, record);
        }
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
