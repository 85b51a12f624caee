using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Communication.Connector
{
    public abstract class CommgrBase : ConnectorBase
    {
        public const int WM_USER = 1024;
        private ushort driverId;

        private TcpClientConnector tcpClient;

        public string Name { get; set; }

        protected TcpClientConnector TcpClient
        {
            get => tcpClient;
            // The handlers are taken off the old client before the new one is stored. A replaced
            // client then stops calling into this object, and setting the same client twice does
            // not subscribe the handlers twice.
            set
            {
                if(tcpClient != null)
                {
                    tcpClient.DataSended        -= OnDataSend;
                    tcpClient.DataReceiving     -= OnDataReceiving;
                    tcpClient.DataReceived      -= OnDataReceived;
                    tcpClient.Closed            -= OnClosed;
                    tcpClient.Opened            -= OnOpen;
                }

                tcpClient = value;

                if (tcpClient != null)
                {
                    tcpClient.DataSended        += OnDataSend;
                    tcpClient.DataReceiving     += OnDataReceiving;
                    tcpClient.DataReceived      += OnDataReceived;
                    tcpClient.Closed            += OnClosed;
                    tcpClient.Opened            += OnOpen;
                }
            }
        }

        public CommgrBase(string name)
        {
            // Name has to be set before Connector runs, because Connector passes it to the new
            // client.
            Name = name;
            this.Connector();
        }

        public void Connector()
        {
            // The client is assigned through the property rather than the field, so its events get
            // wired up.
            TcpClient = new TcpClientConnector("127.0.0.1", 8895, Name);
        }
    }
}
