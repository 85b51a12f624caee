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

        /// <summary>
        /// A connection is valid while it names its line and the port information it is connected to.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(ID) && ConnectedPortInfoCollection != null;
    }

    /// <summary>
    /// A connection a node holds on behalf of another device (the slave is reached through it, 119);
    /// deleting the delegate's connector does not delete it.
    /// </summary>
    public class DelegateConnectionInfo : ConnectionInfo
    {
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
