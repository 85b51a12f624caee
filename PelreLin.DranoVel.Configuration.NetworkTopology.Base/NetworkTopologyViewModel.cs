using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Base
{
    /// <summary>
    /// The network topology diagram (092's view; 093's designer derives from it). The network lines are
    /// horizontal connectors whose Y is the key of <see cref="defaultLines"/>; each device node is a
    /// container whose Uid is the device id, its ports are shapes with the Uid "device id/port id", and
    /// a connection is a vertical connector from a port down to a line.
    /// </summary>
    public class NetworkTopologyViewModel : DiagramControl
    {
        private const char SLASH = '/';
        private const double PortSpacing = 30;
        private readonly List<DiagramItem> clipboard = new List<DiagramItem>();

        internal Dictionary<double, string> defaultLines = new Dictionary<double, string>();
        internal List<ConnectionEventArgs> connections = new List<ConnectionEventArgs>();

        public ObservableCollection<NetworkLineInfo> NetworkLines { get; } = new ObservableCollection<NetworkLineInfo>();
        public double DefaultLineXMax { get; set; } = 1200;
        public CommonNetworkData CommonNetworkData { get; private set; }

        public ICommand CutCommand { get; }
        public ICommand CopyCommand { get; }
        public ICommand PasteCommand { get; }
        public ICommand DeleteCommand { get; }

        public NetworkTopologyViewModel()
        {
            CopyCommand = new DelegateCommand(() => { clipboard.Clear(); clipboard.AddRange(SelectedDevices()); }, () => SelectedDevices().Any());
            DeleteCommand = new DelegateCommand(() => RemoveDevices(SelectedDevices().ToList()), () => SelectedDevices().Any());
            CutCommand = new DelegateCommand(() => { CopyCommand.Execute(null); DeleteCommand.Execute(null); }, () => SelectedDevices().Any());
            // Pasting puts back the cut or copied devices that are no longer on the diagram.
            PasteCommand = new DelegateCommand(() => { foreach (var item in clipboard.Where(i => !Items.Contains(i))) { Items.Add(item); } },
                () => clipboard.Any(i => !Items.Contains(i)));
        }

        public void InitViewModel(CommonNetworkData commonNetworkData)
        {
            CommonNetworkData = commonNetworkData;
        }

        /// <summary>Adds the device containers missing for the nodes and one port shape per port, in a row under the device.</summary>
        public void GeneratePortsAndUpdatePositions()
        {
            foreach (NetworkNodeInfo node in CommonNetworkData?.NetworkNodes ?? Enumerable.Empty<NetworkNodeInfo>())
            {
                if (!Items.Any(i => i.Uid == node.DeviceId))
                {
                    Items.Add(new DiagramContainer { Uid = node.DeviceId, Position = node.Position });
                }
                int index = 0;
                foreach (int portId in node.NetworkInfoCollectionDict.Keys.OrderBy(p => p))
                {
                    string portUid = node.DeviceId + SLASH + portId;
                    DiagramItem port = Items.FirstOrDefault(i => i.Uid == portUid);
                    if (port == null)
                    {
                        port = new DiagramShape { Uid = portUid, CanMove = false };
                        Items.Add(port);
                    }
                    port.Position = new Point(node.Position.X + index++ * PortSpacing, node.Position.Y + PortSpacing);
                }
            }
        }

        /// <summary>Draws the saved connections (<see cref="connections"/>) from their ports to their lines.</summary>
        public void FillConnections()
        {
            foreach (ConnectionEventArgs connection in connections ?? new List<ConnectionEventArgs>())
            {
                Connect(connection.SourcePortUid, connection.DestUid);
            }
        }

        /// <summary>Connects the ports of remote I/O nodes (the RTU nodes) that no connection names to the first line.</summary>
        public void ConnectRIOPortsToDevices()
        {
            string firstLine = defaultLines.OrderBy(p => p.Key).Select(p => p.Value).FirstOrDefault();
            foreach (NetworkNodeInfo node in (CommonNetworkData?.NetworkNodes ?? Enumerable.Empty<NetworkNodeInfo>()).Where(NetworkDataAPI.IsCurrentNetworkNodeInfoRTU))
            {
                foreach (int portId in node.NetworkInfoCollectionDict.Keys)
                {
                    string portUid = node.DeviceId + SLASH + portId;
                    if (firstLine != null && !connections.Any(c => c.SourcePortUid == portUid))
                    {
                        connections.Add(new ConnectionEventArgs { DeviceInstanceID = node.DeviceId, SourcePortUid = portUid, DestUid = firstLine });
                        Connect(portUid, firstLine);
                    }
                }
            }
        }

        /// <summary>A connector the user drew from a port to a line becomes a connection; anything else is dropped.</summary>
        public void HandleNewConnections(DiagramAddingNewItemEventArgs e)
        {
            if (!(e.Item is DiagramConnector drawn))
            {
                return;
            }
            DiagramItem port = Items.FirstOrDefault(i => i.Uid != null && i.Uid.Contains(SLASH) && i.Position == drawn.BeginPoint);
            if (port == null || !defaultLines.TryGetValue(drawn.EndPoint.Y, out string lineUid) || connections.Any(c => c.SourcePortUid == port.Uid))
            {
                return;
            }
            connections.Add(new ConnectionEventArgs { DeviceInstanceID = port.Uid.Split(SLASH)[0], SourcePortUid = port.Uid, DestUid = lineUid });
            Connect(port.Uid, lineUid);
        }

        /// <summary>Moves the dragged devices, their ports and the connectors of their ports; lines do not move.</summary>
        public void HandleItemMove(DiagramItemsMovingEventArgs e)
        {
            foreach (MovingItem moving in e.Items.Where(m => m.Item is DiagramContainer))
            {
                Vector offset = moving.NewDiagramPosition - moving.Item.Position;
                moving.Item.Position = moving.NewDiagramPosition;
                NetworkNodeInfo node = CommonNetworkData?.NetworkNodes.FirstOrDefault(n => n.DeviceId == moving.Item.Uid);
                if (node != null)
                {
                    node.Position = moving.NewDiagramPosition;
                }
                foreach (DiagramItem port in Items.Where(i => i.Uid != null && i.Uid.StartsWith(moving.Item.Uid + SLASH)).ToList())
                {
                    port.Position += offset;
                    foreach (var connector in Items.OfType<DiagramConnector>().Where(c => c.Uid != null && c.Uid.StartsWith(port.Uid + "_")))
                    {
                        connector.BeginPoint = port.Position;
                        connector.EndPoint = new Point(port.Position.X, connector.EndPoint.Y);
                    }
                }
            }
        }

        /// <summary>Adds line number <paramref name="lineno"/> (25 units apart under y 330) with its line model.</summary>
        protected virtual void CreateNewDefaultLine(int lineno)
        {
            string lineUid = string.Format("NetworkLine_{0}", lineno);
            double y = 330 + lineno * 25;
            Items.Add(new DiagramConnector { Uid = lineUid, CanMove = false, CanEdit = false, CanSelect = false,
                BeginPoint = new Point(120, y), EndPoint = new Point(DefaultLineXMax, y), Stroke = NetworkDataAPI.GetDefaultNetworkLineColor() });
            defaultLines.Add(y, lineUid);
            NetworkLines.Add(new NetworkLineInfo { NetworkLineID = lineUid, FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor() });
        }

        private IEnumerable<DiagramItem> SelectedDevices()
        {
            return SelectedItems.Where(i => i is DiagramContainer);
        }

        private void RemoveDevices(List<DiagramItem> devices)
        {
            foreach (DiagramItem device in devices)
            {
                var own = Items.Where(i => i == device || (i.Uid != null && i.Uid.StartsWith(device.Uid + SLASH))).ToList();
                connections.RemoveAll(c => c.DeviceInstanceID == device.Uid);
                DeleteItems(own);
            }
        }

        private void Connect(string portUid, string lineUid)
        {
            DiagramItem port = Items.FirstOrDefault(i => i.Uid == portUid);
            double lineY = defaultLines.FirstOrDefault(p => p.Value == lineUid).Key;
            if (port == null || !defaultLines.ContainsValue(lineUid))
            {
                return;
            }
            Items.Add(new DiagramConnector { Uid = portUid + "_" + lineUid, CanMove = false, BeginPoint = port.Position, EndPoint = new Point(port.Position.X, lineY) });
        }
    }
}
