using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Xunit;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

namespace NetworkTopology.Tests
{
    public class NetworkTopologyModelTests
    {
        /// <summary>The string tables are not in the tree: every text is looked up and none is found.</summary>
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public NetworkTopologyModelTests()
        {
            // The repository reports load problems to the application's error list.
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new ErrorListManager();
        }

        private static NetworkNodeInfo Node(string id, string name, Point position, string ip)
        {
            var node = new NetworkNodeInfo { DeviceId = id, DeviceName = name, ProductType = name, Comment = name + " note", Position = position };
            var port = new NetworkInfo { FieldbusType = FieldbusType.EtherNetIP, InterfaceType = InterfaceType.Ethernet, IPAddress = ip };
            var ports = new NetworkInfoCollection();
            ports.Add(port);
            node.NetworkInfoCollectionDict.Add(1, ports);
            node.ConnectionStatus.Connections.Add(new ConnectionInfo { ID = "NetworkLine_1", PortID = 1, ConnectedPortInfoCollection = ports });
            return node;
        }

        // The topology a project saves (a controller and a node on one EtherNet/IP line) comes back from its file:
        // the nodes get their positions and notes again, the line its fieldbus and the port each device uses.
        [Fact]
        public void TopologyOfControllerAndNodeIsSavedAndLoadedBack()
        {
            var repository = new FileFormatRepositoy();
            var controller = Node("Dev_1", "Controller", new Point(100, 50), "127.0.0.1");
            var drive = Node("Dev_2", "Node", new Point(300, 50), "127.0.0.2");
            var line = new NetworkLineInfo { NetworkLineID = "NetworkLine_1", NetworkLineName = "Line 1", FieldbusType = FieldbusType.EtherNetIP, InterfaceType = InterfaceType.Ethernet };
            line.DeviceIndexDictionary.Add("Dev_1", 1);
            line.DeviceIndexDictionary.Add("Dev_2", 1);

            var xml = repository.AppendNwToplogyXml(new ObservableCollection<NetworkLineInfo> { line },
                new ObservableCollection<NetworkNodeInfo> { controller, drive }, null, new System.Collections.Generic.Dictionary<string, string>());

            var loadedNodes = new ObservableCollection<NetworkNodeInfo>
            {
                new NetworkNodeInfo { DeviceId = "Dev_1" }, new NetworkNodeInfo { DeviceId = "Dev_2" }
            };
            var data = repository.LoadXml_NetworkDevices(xml, loadedNodes, null);
            data = repository.LoadXml_NetworkLines(xml, data, new ObservableCollection<NetworkLineInfo>());

            Assert.True(data.IsLoadFileSuccessed);
            Assert.Equal(new Point(300, 50), loadedNodes[1].Position);
            Assert.Equal("Controller note", loadedNodes[0].Comment);
            var loadedLine = Assert.Single(data.NetworkLines);
            Assert.Equal(FieldbusType.EtherNetIP, loadedLine.FieldbusType);
            Assert.Equal(InterfaceType.Ethernet, loadedLine.InterfaceType);
            Assert.Equal(new[] { "Dev_1", "Dev_2" }, loadedLine.DeviceIndexDictionary.Keys.OrderBy(k => k));
            Assert.Equal(2, data.ConnectedDeviceDict["NetworkLine_1"].Count);
        }

        // A line without devices is saved as an empty line and loads with the default colour and no fieldbus.
        [Fact]
        public void EmptyLineLoadsWithoutFieldbus()
        {
            var repository = new FileFormatRepositoy();
            var used = new NetworkLineInfo { NetworkLineID = "NetworkLine_1", NetworkLineName = "Line 1", FieldbusType = FieldbusType.EtherNetIP };
            used.DeviceIndexDictionary.Add("Dev_1", 1);
            var xml = repository.AppendNwToplogyXml(new ObservableCollection<NetworkLineInfo> { used, new NetworkLineInfo { NetworkLineID = "NetworkLine_2" } },
                new ObservableCollection<NetworkNodeInfo> { Node("Dev_1", "Controller", new Point(100, 50), "127.0.0.1") }, null, new System.Collections.Generic.Dictionary<string, string>());

            var data = repository.LoadXml_NetworkLines(xml, new DesignerNetworkData { ConnectedDeviceDict = new System.Collections.Generic.Dictionary<string, ObservableCollection<FileFormatRepositoy.XConnectedDevice>>() },
                new ObservableCollection<NetworkLineInfo>());

            var empty = data.NetworkLines.Single(l => l.NetworkLineID == "NetworkLine_2");
            Assert.Null(empty.FieldbusType);
            Assert.Empty(empty.DeviceIndexDictionary);
        }
    }
}
