using PelreLin.DranoVel.Plc.Devices.AS.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Address.Option;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// The device members of AS that no file of the tree held, written from the PLCDeviceBase parts
    /// they join: the transfer items (filled by the download and upload managers), the AS address
    /// options, and the project tree, where each function node registered with AddToolNode is shown.
    /// </summary>
    public partial class AS
    {
        private IAddressOptionManager addressOptionManager;

        public override DownloadItem DownloadItem { get; set; }

        public override UploadItem UploadItem { get; set; }

        public override IAddressOptionManager AddressOptionManager => addressOptionManager ?? (addressOptionManager = new AsAddressOptionManager());

        /// <summary>Device node with communication, hardware configuration (parameters, EtherCAT and
        /// I/O mapping), programming, commission (monitor, data tracer, data logger, backup file),
        /// system information and security.</summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            DeviceTreeNode mainNode = CreateDeviceMainNodes();
            mainNode.Nodes.Add(GetCommunicationTreeNode());
            InitialHWCONFIGTreeNode(mainNode);
            PlcEtherCAT?.AppendTreeNode(mainNode);
            IOMappingManager?.AppendTreeNode(mainNode);
            InitialProgrammingTreeNode(mainNode);
            InitialMotionTreeNode(mainNode);
            InitialCommisionTreeNode(mainNode);
            DownloadBackupParameter?.AppendTreeNode(mainNode);
            InitialSystemInfoTreeNode(mainNode);
            InitialSecurityTreeNode(mainNode);
            return mainNode;
        }
    }
}
