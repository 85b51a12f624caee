using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class ConnectionInfo : IConnectionInfo
    {
        public string FunctionCardSlotIndex { get; set; }

        public string ID { get; set; }

        public string ModuleID { get; set; }

        public string NetworkNumber { get; set; }

        /// <summary>
        /// PortID is an int here, while the master-port index elsewhere is a byte.
        /// </summary>
        public int PortID { get; set; }

        public FieldbusType? FieldbusType { get; set; }

        public string RackID { get; set; }

        public NetworkInfoCollection ConnectedPortInfoCollection { get; set; }

        public ObservableCollection<ClonedNetworkInfo> ClonedNetworkInfos { get; set; }
    }

    public class ConnectionStatus
    {
        public ConnectionStatus()
        {
            // Connections is get-only; callers fill this list and cannot swap it for another.
            Connections = new List<PelreLin.DranoVel.Configuration.CommonModel.IConnectionInfo>();
        }

        public List<IConnectionInfo> Connections { get; }

        public string OnlineStatus { get; set; }
    }
}
