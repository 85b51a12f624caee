using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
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

        // The sync COB-ID set for a CANopen master is saved with the topology and comes back when the
        // project is opened again, and when a saved topology is loaded from its file.
        [Fact]
        public void CanopenSyncCobIdIsLoadedBack()
        {
            var repository = new FileFormatRepositoy();
            var master = new CANopenMaster { DeviceId = "Dev_1", Name = "Controller" };
            master.SyncCobId.ID = 0x90;
            var xml = repository.AppendCANopenXML(master, new List<CANopenSlave>());

            var projectNw = new Project_CANopenNetwork();
            Assert.True(new LoadXml_CANopenNetwork(projectNw, xml).LoadCANopenNetwork());
            repository.LoadCANopen(projectNw, out CANopenMaster opened, out _);
            repository.LoadCANopenXML(xml, out CANopenMaster loaded, out _);

            Assert.Equal(0x90u, opened.SyncCobId.ID);
            Assert.Equal(0x90u, loaded.SyncCobId.ID);
        }

        // The Send SDO tab takes an object's limits from the slave's CANopen EDS, whose lines are plain
        // key=value pairs without a closing ';'.
        [Fact]
        public void SendSdoReadsTheObjectLimitsFromTheEds()
        {
            string eds = Path.Combine(Path.GetTempPath(), "sdo_" + System.Guid.NewGuid().ToString("N") + ".eds");
            File.WriteAllText(eds, "[6040]\r\nParameterName=Controlword\r\nObjectType=0x7\r\nDataType=0x0006\r\nAccessType=rw\r\nLowLimit=0\r\nHighLimit=65535\r\n");
            try
            {
                var network = new CANopenNetwork();
                network.Slaves.Add(new CANopenSlave { DeviceId = "Dev_2", NodeId = 2, EdsFileName = eds });
                var node = new NetworkNodeInfo { DeviceId = "Dev_2", DeviceName = "Drive" };
                var sdo = new SendSDOViewModel(new CANopenConfigInfoModel(node, false, null, network, null, null)) { NodeID = "2" };

                Assert.True(sdo.CheckSDOIndex("16#6040", null));
                Assert.Equal("0", sdo.Min);
                Assert.Equal("65535", sdo.Max);
            }
            finally
            {
                File.Delete(eds);
            }
        }

        // A CANopen node whose description file (named as usual, 22 characters) has no picture of its own
        // is drawn with the default picture.
        [Fact]
        public void CanopenNodeWithoutItsOwnPictureGetsTheDefaultOne()
        {
            Assert.Equal(PelreLin.DranoVel.Product.DescriptionFile.EdsManager.GetDefaultImagePath(),
                EDSManager.GetEdsDevImageByName("DAP_C_31010001000B0102", FieldbusType.CANopen));
        }
    }
}
