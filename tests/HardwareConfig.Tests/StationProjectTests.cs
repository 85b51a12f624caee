using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager.Ecat;
using SolsaVel.Station;
using Xunit;
using EcatNetwork = SolsaVel.Network.EtherCAT.Network;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;
using FileTypeCode = SolsaVel.Define.Enum.FileTypeCode;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// An AS station whose project-tree managers the factory (046) attaches, as the configurator's
    /// AddStation does: its EtherCAT network takes two slaves from an ESI and the EtherCAT tree
    /// manager shows them; the station with a module beside the controller, an EtherNet/IP network
    /// of two adapters and the EtherCAT network is saved to a project file by the configurator (209)
    /// and loaded back equal.
    /// </summary>
    public class StationProjectTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "StationProjectTests", Guid.NewGuid().ToString("N"));

        static StationProjectTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "StationProjectTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public StationProjectTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1E6</Id><Name>Vendor F</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x610"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 8DI</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Inputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x20"" Enable=""1"">Inputs</Sm>
        <TxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1A00</Index><Name>Inputs</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>DI</Name><DataType>USINT</DataType></Entry>
        </TxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        /// <summary>The CPU (another product code, its machine codes and the parameters the save reads) with eight slots on its right for modules.</summary>
        internal static readonly string CpuDdf = EipProjectTreeTests.CpuDdf.Replace("0x3E71", "0x00003E72").Replace("<MachineCode />", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""0"" /><CPU RSlotCount=""8"" LSlotCount=""0"" /></InstallRestrictions><MachineCode><Module Code=""3E72"" /><CPU Code=""3E72"" /></MachineCode>")
            .Replace("<Param>", @"<Param><Param-4 Name=""I/O allocation at power on"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" />" + string.Concat(new[] { 80, 88, 89, 95, 103, 104, 107, 110, 616, 623 }.Select(n => $@"<Param-{n} Name=""P{n}"" Type=""u32"" Size=""2"" Field=""3"" Max=""0xFFFFFFFF"" Min=""0x00000000"" Default=""0x00000001"" Address=""0x{n:X4}"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" />")));

        internal static int InstallCpu(string folder, string ddf = null)
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf ?? EipProjectTreeTests.CpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var code = ddf == null ? "0x3E71" : "0x00003E72";
            var path = Path.Combine(folder, "0001" + code.Substring(2) + ".ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = code }).ReturnValue;
        }

        private int InstallSlave()
        {
            var path = Path.Combine(folder, "ioslave8di.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1E6, ProductCode = 0x610, RevisionNo = 0x10001 });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private int InstallAdapter()
        {
            var general = Path.Combine(folder, "general.eds");
            File.WriteAllText(general, EipProjectTreeTests.AdapterEds.Replace("ProdType = 12;", "ProdType = 0;").Replace("ProdCode = 5;", "ProdCode = 1;").Replace("MinRev = 2;", "MinRev = 1;"));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, general).Result);
            var path = Path.Combine(folder, "adapter.eds");
            File.WriteAllText(path, EipProjectTreeTests.AdapterEds);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, path).Result);
            return DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 5, 1, 2).ReturnValue;
        }

        private static (Guid first, Guid second) TwoSlaves(EcatNetwork network, int slave)
        {
            var first = network.InsertSlave(network.MasterNode.Id, slave, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            var second = network.InsertSlave(first.ReturnValue, slave, Port.B);
            Assert.True(second.Result, second.ErrorMessage);
            return (first.ReturnValue, second.ReturnValue);
        }

        private (Station_AS station, BindingListEx<ProjectTreeCustomNodeBase> tree, BuildingBlock block) Station()
        {
            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var station = new Station_AS(Guid.NewGuid(), InstallCpu(folder), null, (id, buffered) => (folder, folder), tree, default);
            SolsaVel.ProjectTreeManagerFactory.ProjectTreeManagerFactory.SetProjectManager(station, new ObservableCollectionEx<StationBase> { station }, tree, () => null, null);
            Assert.IsType<EcatProjectTreeManager>(station.EcatProjectTreeManager);
            return (station, tree, station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase()));
        }

        [Fact]
        public void EtherCatNetworkWithTwoSlavesIsShownByTheTreeManagerOfTheFactory()
        {
            int slave = InstallSlave();
            var (station, tree, block) = Station();
            var network = Assert.IsAssignableFrom<EcatNetwork>(station.AddNetwork(block, ProtocolType.EtherCAT));
            var (first, second) = TwoSlaves(network, slave);

            var nodes = tree.OfType<EcatProjectTreeCustomNode>().ToList();
            var networkFolder = Assert.Single(nodes, x => x.NodeType == EcatNodeType.NetworkFolder);
            Assert.Equal(network.Id, networkFolder.NetworkId);
            var devices = nodes.Where(x => x.NodeType == EcatNodeType.NodeFolder).ToList();
            Assert.Equal(new[] { network.MasterNode.Id, first, second }, devices.Select(x => x.NodeId));
            Assert.Equal((Guid?)networkFolder.ID, devices[0].ParentID);
            Assert.All(devices.Skip(1), x => Assert.Equal((Guid?)devices[0].ID, x.ParentID));
        }

        [Fact]
        public void MasterModuleKeepsOneEtherCatNetworkAndASlaveBehindAnUnknownNodeIsRefused()
        {
            int slave = InstallSlave();
            var (station, tree, block) = Station();
            var network = station.AddNetwork(block, ProtocolType.EtherCAT);

            Assert.Same(network, station.AddNetwork(block, ProtocolType.EtherCAT));
            Assert.Single(station.Networks);
            Assert.False(((EcatNetwork)network).InsertSlave(Guid.NewGuid(), slave, Port.B).Result);
            Assert.Single(tree.OfType<EcatProjectTreeCustomNode>(), x => x.NodeType == EcatNodeType.NetworkFolder);
            Assert.Single(tree.OfType<EcatProjectTreeCustomNode>(), x => x.NodeType == EcatNodeType.NodeFolder);
        }

        [Fact]
        public void StationWithModulesAndBothNetworksIsSavedAndLoadedBackEqual()
        {
            int cpu = InstallCpu(folder, CpuDdf);
            int module = AsDescriptionFiles.Install(folder, "0x00003281", "AS16AM10N", "DI", @"<MachineCode><Module Code=""3281"" /></MachineCode>");
            int adapter = InstallAdapter();
            int slave = InstallSlave();
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Plant", Directory.CreateDirectory(Path.Combine(folder, "Plant")).FullName, cpu);
                var station = UserProject.Station.GetStationBases().Single();
                program.Do(() =>
                {
                    var op = station.GetNodeOperatorAS(station.MasterNodeId);
                    var added = op.AddModuleToTail(op.GetAllRackId().First(), module, false);
                    Assert.True(added.Result, added.ErrorMessage);
                    var block = station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase());
                    var eip = Assert.IsType<EipNetwork>(UserProject.Station.AddNetwork(station.Id, block, ProtocolType.EtherNetIp));
                    eip.AddNode(adapter);
                    eip.AddNode(adapter);
                    TwoSlaves(Assert.IsAssignableFrom<EcatNetwork>(UserProject.Station.AddNetwork(station.Id, block, ProtocolType.EtherCAT)), slave);
                });
                var file = Path.Combine(folder, "Plant", "Plant" + UserProject.PROJECT_FILE_SUFFIX);
                program.Click("Save");
                program.WaitIdle(() => File.Exists(file));
                var text = File.ReadAllText(file);

                var back = program.Do(() =>
                {
                    UserProject.Station.ClearAll();
                    var loaded = UserProject.Io.LoadHwc(file, null, out _);
                    Assert.True(loaded.Result, loaded.ErrorMessage);
                    return UserProject.Station.GetStationBases().Single();
                });
                Assert.Equal(station.Id, back.Id);
                Assert.Equal(new[] { "AS332T", "AS16AM10N" }, back.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name));
                Assert.Equal(3, back.Networks.OfType<EipNetwork>().Single().Nodes.Count());
                Assert.Equal(3, back.Networks.OfType<EcatNetwork>().Single().Nodes.Count());
                File.Delete(file);
                program.Click("Save");
                program.WaitIdle(() => File.Exists(file));
                Assert.Equal(text, File.ReadAllText(file));
                Assert.Empty(program.Errors);
            }
        }
    }
}
