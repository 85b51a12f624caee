using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.XtraBars;
using PelreLin.DIAStudio.Station;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using PelreLin.DranoVel.NetworkView.EcatProjectTreeManager;
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager;
using Xunit;
using TreeManager = PelreLin.DIAStudio.NetworkView.EcatProjectTreeManager.EcatProjectTreeManager;

namespace Network.Tests
{
    /// <summary>
    /// The main application's EtherCAT parts as its adapter (010) joins them: a station (157) holding an EtherCAT
    /// network (120), whose project tree (122) follows the slaves added from an ESI the test writes.
    /// </summary>
    public class EcatStationTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EcatStationTreeTests", Guid.NewGuid().ToString("N"));

        static EcatStationTreeTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EcatStationTreeTests", "ProgramData"));
        }

        public EcatStationTreeTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private sealed class StationNode : StationProjectTreeCustomNodeBase
        {
            public StationNode(Guid stationId) : base(Guid.Empty, "Station", stationId) { }
            protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState) => _barItemLinks;
        }

        private sealed class MasterPort : IECATMasterModuleInfo
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event EventHandler OnMasterModuleChanged { add { } remove { } }
            public string UserDefineName => "Master";
            public string DeviceName => "Controller";
            public string ProdCode => "0x50";
            public string FWVer => "1.00";
            public Guid ModuleId { get; set; } = Guid.NewGuid();
            public Type DeviceType => typeof(MasterPort);
            public bool IsMasterModuleExist => true;
            public bool HasHardwareConfiguration => false;
            public bool IsMainModule => true;
            public bool RemoveMasterModule() => false;
            public bool SetMasterModule(object moduleBase) => false;
        }

        private const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1E1</Id><Name>Vendor D</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x500"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 8DI</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Inputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x00"" Enable=""1"">Inputs</Sm>
        <TxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1a00</Index><Name>Inputs</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>DI</Name><DataType>USINT</DataType></Entry>
        </TxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        [Fact]
        public void SlavesFromEsiAppearInTheStationTreeAndTheirNamedEntriesGetAddresses()
        {
            var path = Path.Combine(folder, "ioslave8di.xml");
            File.WriteAllText(path, Esi);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path).Result);
            var deviceId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1E1, ProductCode = 0x500, RevisionNo = 0x10001 });
            Assert.True(deviceId.Result, deviceId.ErrorMessage);

            var station = new MockEcatNetworksStation(s => new HWTagManager_AS(s), Guid.NewGuid());
            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var stationNode = new StationNode(station.Id);
            tree.Add(stationNode);
            new TreeManager(station, tree, null, null, new StyleParameters());
            var network = Network_50MC.GenerateNetwork_15MC(new MasterPort(), Guid.NewGuid(), station.MasterNodeId, null, _ => (folder, "station"), IoMappingResetMessageBoxDefault.Instance);
            station.AddMockNetwork(network);

            var first = network.InsertSlave(network.MasterNode.Id, deviceId.ReturnValue, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            var second = network.InsertSlave(first.ReturnValue, deviceId.ReturnValue, Port.B);
            Assert.True(second.Result, second.ErrorMessage);

            var nodes = tree.OfType<EcatProjectTreeCustomNode>().ToList();
            var networkFolder = Assert.Single(nodes, x => x.NodeType == EcatNodeType.NetworkFolder);
            Assert.Equal((Guid?)stationNode.ID, networkFolder.ParentID);
            Assert.Equal(new[] { network.MasterNode.Id, first.ReturnValue, second.ReturnValue },
                nodes.Where(x => x.NodeType == EcatNodeType.NodeFolder).Select(x => x.NodeId));
            Assert.Equal(network.Id, station.GetNetworkIdByNodeId(second.ReturnValue, ProtocolType.EtherCAT));

            // Naming the slaves' input entries gives them process-image addresses in bus order.
            var entries = network.Slaves.OrderBy(x => x.Information.StationAddress).Select(x => x.IoMapping.IoMappings.Single()).ToList();
            Assert.True(entries[0].SetNewValue("Door").Result);
            Assert.True(entries[1].SetNewValue("Lamp").Result);
            var tags = network.GenerateEcatTagInfosBySecName();
            Assert.True(tags.Result, tags.ErrorMessage);
            var addresses = tags.ReturnValue.Values.Select(x => (x.Variable, x.Address)).ToList();
            Assert.Equal(new[] { "Door", "Lamp" }, addresses.Select(x => x.Variable));
            Assert.Equal(new[] { "AR0", "AR1" }, addresses.Select(x => x.Address));

            // A slave whose ESI is not installed is refused and the tree keeps its entries.
            var missing = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1E1, ProductCode = 0x501, RevisionNo = 0x10001 });
            Assert.False(missing.Result);
            var refused = network.InsertSlave(second.ReturnValue, missing.ReturnValue, Port.B);
            Assert.False(refused.Result);
            Assert.Equal("Cannot find the ESI file of the device.", refused.ErrorMessage);
            Assert.Equal(3, tree.OfType<EcatProjectTreeCustomNode>().Count(x => x.NodeType == EcatNodeType.NodeFolder));
        }
    }
}
