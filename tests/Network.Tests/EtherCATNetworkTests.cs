using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Interface;
using SolsaVel.ProjectFile.V0008;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// An EtherCAT network (038) on a controller's EtherCAT port with two slaves from an ESI, kept
    /// in the project file (V0008) and loaded back, and the ENI the EniBuilder (186) makes of it.
    /// </summary>
    public class EtherCATNetworkTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EtherCATNetworkTests", Guid.NewGuid().ToString("N"));

        static EtherCATNetworkTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EtherCATNetworkTests", "ProgramData"));
        }

        public EtherCATNetworkTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>The controller module that carries the EtherCAT master port.</summary>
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
        <Type ProductCode=""#x200"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 16DI</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Inputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x00"" Enable=""1"">Inputs</Sm>
        <TxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1a00</Index><Name>Inputs</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>16</BitLen><Name>DI</Name><DataType>UINT</DataType></Entry>
        </TxPdo>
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
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x200, RevisionNo = 0x10001 });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private readonly MasterPort master = new MasterPort();

        private SolsaVel.Network.EtherCAT.Network NewNetwork(Guid id, Guid masterId) =>
            Network_50MC.GenerateNetwork_15MC(master, id, masterId, null, _ => (folder, "station"), false);

        private (SolsaVel.Network.EtherCAT.Network network, Guid first, Guid second) BuildTwoSlaves()
        {
            var deviceId = InstallSlave();
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var first = network.InsertSlave(network.MasterNode.Id, deviceId, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            var second = network.InsertSlave(first.ReturnValue, deviceId, Port.B);
            Assert.True(second.Result, second.ErrorMessage);
            return (network, first.ReturnValue, second.ReturnValue);
        }

        [Fact]
        public void NetworkWithTwoSlavesIsSavedAndLoadedBack()
        {
            var (network, first, second) = BuildTwoSlaves();
            var firstSlave = network.Slaves.Single(x => x.Id == first);
            var secondSlave = network.Slaves.Single(x => x.Id == second);
            Assert.Same(firstSlave, network.MasterNode.PortB.ConnectTo.Node);
            Assert.Same(secondSlave, firstSlave.PortB.ConnectTo.Node);
            Assert.NotEqual(firstSlave.Information.StationAddress, secondSlave.Information.StationAddress);

            var path = Path.Combine(folder, "ecat.json");
            File.WriteAllText(path, network.GetProjectEcatNetwork().GetSerializeProjectString());
            var saved = ProjectEcatNetwork.LoadProjectEcatNetwork(ProjectStructure.PROJECT_FILE_VERSION, File.ReadAllText(path));
            Assert.True(saved.Result, saved.ErrorMessage);

            var other = NewNetwork(network.Id, network.MasterNode.Id);
            var loaded = other.ImplementEcatProject(saved.ReturnValue, false);
            Assert.True(loaded.Result, loaded.ErrorMessage);

            Assert.Equal(network.Slaves.Select(x => (x.Id, x.Information.StationAddress, x.Information.ProductCode)),
                other.Slaves.Select(x => (x.Id, x.Information.StationAddress, x.Information.ProductCode)));
            Assert.Equal(first, other.MasterNode.PortB.ConnectTo.Node.Id);
            Assert.Equal(second, other.Slaves.Single(x => x.Id == first).PortB.ConnectTo.Node.Id);
            Assert.Equal(File.ReadAllText(path), other.GetProjectEcatNetwork().GetSerializeProjectString());
        }

        [Fact]
        public void ProjectWhoseMasterPortBIsUnlinkedLoads()
        {
            var (network, first, second) = BuildTwoSlaves();
            var saved = network.GetProjectEcatNetwork();
            saved.Master.PortB.ConnectTo = null;

            var other = NewNetwork(network.Id, network.MasterNode.Id);
            var loaded = other.ImplementEcatProject(saved, false);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal(first, other.Slaves.Single(x => x.Id == second).PortA.ConnectTo.Node.Id);
        }

        [Fact]
        public void EniOfTheNetworkListsBothSlaves()
        {
            var (network, first, second) = BuildTwoSlaves();
            var eni = Path.Combine(folder, "eni", "eni.xml");

            var result = network.OutputEniToFile(eni);

            Assert.True(result.Result, result.ErrorMessage);
            var slaves = XDocument.Load(eni).Descendants("Config").Elements("Slave").Select(x => x.Element("Info")).ToList();
            Assert.Equal(network.Slaves.Select(x => x.Information.StationAddress.ToString()), slaves.Select(x => (string)x.Element("PhysAddr")));
            Assert.All(slaves, x => Assert.Equal("512", (string)x.Element("ProductCode")));
        }

        [Fact]
        public void EniMadeInProcessListsBothSlaves()
        {
            var (network, first, second) = BuildTwoSlaves();
            var eni = Path.Combine(folder, "eni-dll", "eni.xml");

            var result = network.OutputEniToFileDll(eni);

            Assert.True(result.Result, result.ErrorMessage);
            var slaves = XDocument.Load(eni).Descendants("Config").Elements("Slave").Select(x => x.Element("Info")).ToList();
            Assert.Equal(network.Slaves.Select(x => x.Information.StationAddress.ToString()), slaves.Select(x => (string)x.Element("PhysAddr")));
        }

        private const string SlotEsi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1DD</Id><Name>Vendor A</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x300"" RevisionNo=""#x10001"">Slot-Slave</Type>
        <Name LcId=""1033"">Slot Slave</Name>
        <GroupType>IO</GroupType>
        <Mailbox><CoE /></Mailbox>
        <Slots><Slot MinInstances=""0"" MaxInstances=""1""><Name>Slot</Name><ModuleIdent>#x1001</ModuleIdent><ModuleIdent>#x1002</ModuleIdent></Slot></Slots>
      </Device>
    </Devices>
    <Modules>
      <Module><Type ModuleIdent=""#x1001"">ModA</Type><Name>Module A</Name><Mailbox><CoE><InitCmd><Transition>PS</Transition><Index>#x8000</Index><SubIndex>1</SubIndex><Data><Value>01</Value></Data></InitCmd></CoE></Mailbox></Module>
      <Module><Type ModuleIdent=""#x1002"">ModB</Type><Name>Module B</Name><Mailbox><CoE><InitCmd><Transition>PS</Transition><Index>#x8000</Index><SubIndex>2</SubIndex><Data><Value>02</Value></Data></InitCmd></CoE></Mailbox></Module>
    </Modules>
  </Descriptions>
</EtherCATInfo>";

        [Fact]
        public void ReplacedSlotModuleLeavesOnlyItsOwnInitCommands()
        {
            var path = Path.Combine(folder, "slotslave.xml");
            File.WriteAllText(path, SlotEsi);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x300, RevisionNo = 0x10001 });
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var inserted = network.InsertSlave(network.MasterNode.Id, id.ReturnValue, Port.B);
            Assert.True(inserted.Result, inserted.ErrorMessage);
            var slave = network.Slaves.Single(x => x.Id == inserted.ReturnValue);

            Assert.True(slave.AddModuleToSlot(1, 0x1001).Result);
            Assert.True(slave.AddModuleToSlot(1, 0x1002).Result);

            Assert.Equal(new uint[] { 2 }, slave.InitCommandBehavior.InitCommands.Where(x => x.DependingSlot == 1).Select(x => x.SubIndex));
        }

        [Fact]
        public void RemovingAMiddleSlaveKeepsTheSlaveBehindIt()
        {
            var (network, first, second) = BuildTwoSlaves();
            var deviceId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x200, RevisionNo = 0x10001 });
            var third = network.InsertSlave(second, deviceId.ReturnValue, Port.B);
            Assert.True(third.Result, third.ErrorMessage);

            Assert.True(network.RemoveSlave(second, true).Result);

            Assert.Equal(new[] { first, third.ReturnValue }, network.Slaves.Select(x => x.Id));
            Assert.Equal(third.ReturnValue, network.Slaves.Single(x => x.Id == first).PortB.ConnectTo.Node.Id);
        }

        [Fact]
        public void NonFixedGroupShrinksAndDropsTheSlaveLeftOut()
        {
            var (network, first, second) = BuildTwoSlaves();
            var deviceId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x200, RevisionNo = 0x10001 });
            var third = network.InsertSlave(second, deviceId.ReturnValue, Port.B);
            Assert.True(third.Result, third.ErrorMessage);
            Assert.True(network.AddGroup("G", first, 3, false).Result);
            Assert.True(network.IsGroupNonFixed("G").ReturnValue);

            var edited = network.EditGroup(first, 2);

            Assert.True(edited.Result, edited.ErrorMessage);
            Assert.Equal(new[] { first, second }, network.Slaves.Select(x => x.Id));
            Assert.Null(network.Slaves.Single(x => x.Id == second).PortB.ConnectTo);
        }

        [Fact]
        public void TagEventFiresOnlyWhenATagChanges()
        {
            var (network, first, second) = BuildTwoSlaves();
            var events = 0;
            network.EcatTagsChanged += (s, e) => events++;

            network.Slaves.Single(x => x.Id == first).IoMapping.IoMappings[0].Symbol = "Door";
            network.Slaves.Single(x => x.Id == second).IoMapping.IoMappings[0].Comment = "spare";

            Assert.Equal(1, events);
        }

        [Fact]
        public void SlaveWithoutDescriptionIsRefused()
        {
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());

            var result = network.InsertSlave(network.MasterNode.Id, int.MaxValue, Port.B);

            Assert.False(result.Result);
            Assert.Empty(network.Slaves);
        }
    }
}
