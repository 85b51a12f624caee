using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using FileTypeCode = SolsaVel.Define.Enum.FileTypeCode;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager.Eip;
using SolsaVel.Station;
using Xunit;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// An AS station whose project-tree managers the factory (046) attaches, as the hardware
    /// configurator does; an EtherNet/IP network with two adapter nodes is added to it and the
    /// EtherNet/IP tree manager (033) shows them.
    /// </summary>
    public class EipProjectTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EipProjectTreeTests", Guid.NewGuid().ToString("N"));

        static EipProjectTreeTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EipProjectTreeTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public EipProjectTreeTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        internal const string AsCpuDdf = @"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS332T"" ProdCode=""0x3E71"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""CPU"" ProdBriefName=""CPU"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-0 Name=""Station number"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x00FE"" Min=""0x0001"" Default=""0x0001"" Address=""0x0002"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-106 Name=""Communication speed"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0003"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode><PhysicalPort><Item Id=""1"" Type=""Ethernet"" /></PhysicalPort><SupportProtocol><Item Id=""1"" Type=""EtherNet/IP"" /></SupportProtocol><Mapping>{Ports}</Mapping></OrigVersion></PLC></UserDefine>
</DDF>";

        internal static readonly string CpuDdf = AsCpuDdf.Replace("{Ports}", string.Concat(Enumerable.Range(1, 3).Select(m =>
            $@"<Mode Id=""{m}""><PhysicalPortSupportProtocol><Item Id=""1"" PhysicalPortId=""1"" ProtocolId=""1"" /></PhysicalPortSupportProtocol></Mode>")));

        internal const string AdapterEds =
            "[File]\nDescText = \"Adapter\";\nCreateDate = 01-01-2020;\nCreateTime = 12:00:00;\nRevision = 1.1;\n\n" +
            "[Device]\nVendCode = 799;\nVendName = \"Vendor B\";\nProdType = 12;\nProdTypeStr = \"Communications Adapter\";\n" +
            "ProdCode = 5;\nMajRev = 1;\nMinRev = 2;\nProdName = \"IO Adapter\";\nCatalog = \"AD-1\";\n\n" +
            "[Device Classification]\nClass1 = EtherNetIP;\n";

        private int InstallAsCpu()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(CpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013E71.ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3E71" }).ReturnValue;
        }

        private int InstallAdapter()
        {
            // The general EtherNet/IP device (799, type 0, code 1, 1.1) stands for a device without an EDS of its own, the controller too.
            var general = Path.Combine(folder, "general.eds");
            File.WriteAllText(general, AdapterEds.Replace("ProdType = 12;", "ProdType = 0;").Replace("ProdCode = 5;", "ProdCode = 1;").Replace("MinRev = 2;", "MinRev = 1;"));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, general).Result);
            var path = Path.Combine(folder, "adapter.eds");
            File.WriteAllText(path, AdapterEds);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, path).Result);
            return DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 5, 1, 2).ReturnValue;
        }

        private (Station_AS station, BindingListEx<ProjectTreeCustomNodeBase> tree, EipNetwork network, int adapter) Build()
        {
            int adapter = InstallAdapter();
            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var station = new Station_AS(Guid.NewGuid(), InstallAsCpu(), null, (id, buffered) => (folder, folder), tree, default);
            var stations = new ObservableCollectionEx<StationBase> { station };
            SolsaVel.ProjectTreeManagerFactory.ProjectTreeManagerFactory.SetProjectManager(station, stations, tree, () => null, null);
            Assert.IsType<EipProjectTreeManager>(station.EipProjectTreeManager);
            var network = Assert.IsType<EipNetwork>(station.AddNetwork(new BuildingBlock { NodeId = station.MasterNodeId }, ProtocolType.EtherNetIp));
            return (station, tree, network, adapter);
        }

        private static EipProjectTreeCustomNode Folder(BindingListEx<ProjectTreeCustomNodeBase> tree, EipNodeType type) =>
            Assert.Single(tree.OfType<EipProjectTreeCustomNode>(), x => x.NodeType == type);

        private static ProjectTreeCustomNodeBase NodeEntry(BindingListEx<ProjectTreeCustomNodeBase> tree, Guid nodeId) =>
            Assert.Single(tree.OfType<EipProjectTreeCustomNode>(), x => x.NodeType == EipNodeType.NodeFolder && x.NodeId == nodeId);

        [Fact]
        public void EtherNetIpNetworkWithTwoNodesIsShownInTheTree()
        {
            var (station, tree, network, adapter) = Build();

            var first = network.AddNode(adapter);
            var second = network.AddNode(adapter);

            Assert.Equal(new[] { first, second }, network.AdapterNodes);
            var disconnected = Folder(tree, EipNodeType.Disconnected);
            Assert.Equal(Folder(tree, EipNodeType.NetworkFolder).ID, disconnected.ParentID);
            var nodes = tree.OfType<EipProjectTreeCustomNode>().Where(x => x.NodeType == EipNodeType.NodeFolder).ToList();
            Assert.Equal(new[] { station.MasterNodeId, first.Id, second.Id }, nodes.Select(x => x.NodeId));
            Assert.All(nodes, x => Assert.Equal(disconnected.ID, x.ParentID));
        }

        [Fact]
        public void ConnectedNodeMovesUnderConnectedAndAnAdapterWithoutConnectionsIsRefused()
        {
            var (station, tree, network, adapter) = Build();
            var node = network.AddNode(adapter);
            Guid bus = network.AddBus();

            var master = network.MasterNode.CommunicationModuleBaseList.First();
            Assert.True(network.AddConnection(bus, new BuildingBlock { NodeId = station.MasterNodeId, ModuleId = master.Id, PortId = 1 }).Result);
            var refused = network.AddConnection(bus, new BuildingBlock { NodeId = node.Id, ModuleId = node.CommunicationModuleBaseList.First().Id, PortId = 1 });

            Assert.False(refused.Result);
            Assert.Equal(Folder(tree, EipNodeType.Connected).ID, NodeEntry(tree, station.MasterNodeId).ParentID);
            Assert.Equal(Folder(tree, EipNodeType.Disconnected).ID, NodeEntry(tree, node.Id).ParentID);
        }
    }
}
