using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Interface;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager;
using SolsaVel.ProjectTreeManager.Ecat;
using SolsaVel.Station.Core;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The EtherCAT project tree (032) of a station: an EtherCAT network with its master is added to
    /// the station, then two slaves from an ESI are inserted into the network, and the tree follows.
    /// </summary>
    public class EcatProjectTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EcatProjectTreeTests", Guid.NewGuid().ToString("N"));

        static EcatProjectTreeTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EcatProjectTreeTests", "ProgramData"));
        }

        public EcatProjectTreeTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>The station: its id and networks, as the tree manager reads them.</summary>
        private sealed class Station : INetworkStation
        {
            public Guid Id { get; } = Guid.NewGuid();
            public ObservableCollectionEx<NetworkBase> Networks { get; } = new ObservableCollectionEx<NetworkBase>();
        }

        /// <summary>The station's entry of the tree, that the network folder hangs under.</summary>
        private sealed class StationNode : StationProjectTreeCustomNodeBase
        {
            public StationNode(Guid stationId) : base(Guid.Empty, "Station", stationId) { }
            protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState) => _barItemLinks;
        }

        private sealed class MasterPort : IECATMasterModuleInfo
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public event EventHandler OnMasterModuleChanged { add { } remove { } }
            public string DeviceName => "Controller";
            public string ProdCode => "0x50";
            public string FWVer => "1.00";
            public Guid ModuleId { get; } = Guid.NewGuid();
            public Type DeviceType => typeof(MasterPort);
            public bool IsMasterModuleExist => true;
            public bool HasHardwareConfiguration => false;
            public bool IsMainModule => true;
            public bool RemoveMasterModule() => false;
            public bool SetMasterModule(object moduleBase) => false;
        }

        private const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1DD</Id><Name>Vendor A</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x201"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 16DO</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Outputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x64"" Enable=""1"">Outputs</Sm>
        <RxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1600</Index><Name>Outputs</Name>
          <Entry><Index>#x7000</Index><SubIndex>1</SubIndex><BitLen>16</BitLen><Name>DO</Name><DataType>UINT</DataType></Entry>
        </RxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        private int InstallSlave()
        {
            var path = Path.Combine(folder, "ioslave.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x201, RevisionNo = 0x10001 });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private (EcatProjectTreeManager manager, BindingListEx<ProjectTreeCustomNodeBase> tree, StationNode stationNode, SolsaVel.Network.EtherCAT.Network network, Guid first, Guid second) Build()
        {
            var station = new Station();
            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var stationNode = new StationNode(station.Id);
            tree.Add(stationNode);
            var manager = new EcatProjectTreeManager(station, tree, null, null, new StyleParameters());

            var network = Network_50MC.GenerateNetwork_15MC(new MasterPort(), Guid.NewGuid(), Guid.NewGuid(), null, _ => (folder, "station"), false);
            station.Networks.Add(network);
            var deviceId = InstallSlave();
            var first = network.InsertSlave(network.MasterNode.Id, deviceId, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            var second = network.InsertSlave(first.ReturnValue, deviceId, Port.B);
            Assert.True(second.Result, second.ErrorMessage);
            return (manager, tree, stationNode, network, first.ReturnValue, second.ReturnValue);
        }

        [Fact]
        public void MasterAndTwoSlavesAddedToTheStationAreShownInItsTree()
        {
            var (_, tree, stationNode, network, first, second) = Build();

            var nodes = tree.OfType<EcatProjectTreeCustomNode>().ToList();
            var networkFolder = Assert.Single(nodes, x => x.NodeType == EcatNodeType.NetworkFolder);
            Assert.Equal((Guid?)stationNode.ID, networkFolder.ParentID);
            Assert.Equal(network.Id, networkFolder.NetworkId);
            var devices = nodes.Where(x => x.NodeType == EcatNodeType.NodeFolder).ToList();
            Assert.Equal(new[] { network.MasterNode.Id, first, second }, devices.Select(x => x.NodeId));
            // The master hangs under the network folder and the MII slaves of its chain under the master.
            Assert.Equal((Guid?)networkFolder.ID, devices[0].ParentID);
            Assert.All(devices.Skip(1), x => Assert.Equal((Guid?)devices[0].ID, x.ParentID));
        }

        [Fact]
        public void InputPortOfASlaveOffersNoInsertDeviceAndNoPaste()
        {
            var (manager, _, _, _, first, _) = Build();

            // The node's menu is made anew on each call, so each one is checked before the next.
            var onInput = manager.GetBarItemLinkCollection(new BarManager(), UiState.Edit, new BuildingBlock { NodeId = first, PortId = (int)Port.A });
            Assert.DoesNotContain(onInput, x => x.Caption == SolsaVel.Language.UserInterface.Popup_InsertDevice);
            Assert.False(Assert.Single(onInput, x => x.Caption == SolsaVel.Language.UserInterface.Popup_Paste).Item.Enabled);

            var onOutput = manager.GetBarItemLinkCollection(new BarManager(), UiState.Edit, new BuildingBlock { NodeId = first, PortId = (int)Port.B });
            Assert.Contains(onOutput, x => x.Caption == SolsaVel.Language.UserInterface.Popup_InsertDevice);
        }
    }
}
