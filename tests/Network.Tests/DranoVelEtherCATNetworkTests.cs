using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The main application's EtherCAT network (120): slaves added from an ESI the test writes,
    /// the network kept in the project file (V0008) and loaded back; a slave whose ESI is missing.
    /// </summary>
    public class DranoVelEtherCATNetworkTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DranoVelEtherCATNetworkTests", Guid.NewGuid().ToString("N"));

        static DranoVelEtherCATNetworkTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "DranoVelEtherCATNetworkTests", "ProgramData"));
        }

        public DranoVelEtherCATNetworkTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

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
  <Vendor><Id>#x1DE</Id><Name>Vendor B</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x300"" RevisionNo=""#x10001"">IO-Slave</Type>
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

        private readonly MasterPort master = new MasterPort();

        private Network_50MC NewNetwork(Guid id, Guid masterId) =>
            Network_50MC.GenerateNetwork_15MC(master, id, masterId, null, _ => (folder, "station"), IoMappingResetMessageBoxDefault.Instance);

        private int Install(string esi, uint productCode)
        {
            var path = Path.Combine(folder, "slave.xml");
            File.WriteAllText(path, esi);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path).Result);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DE, ProductCode = productCode, RevisionNo = 0x10001 }).ReturnValue;
        }

        [Fact]
        public void SlaveCannotBeMovedBehindItsOwnDownstreamSlave()
        {
            var deviceId = Install(Esi, 0x300);
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var first = network.InsertSlave(network.MasterNode.Id, deviceId, Port.B);
            var second = network.InsertSlave(first.ReturnValue, deviceId, Port.B);
            Assert.True(second.Result, second.ErrorMessage);

            Assert.False(network.ReconnectNodeToAvailablePort(first.ReturnValue, second.ReturnValue, Port.B, false).Result);
        }

        [Fact]
        public void NonFixedGroupCanBeEdited()
        {
            var deviceId = Install(Esi, 0x300);
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var first = network.InsertSlave(network.MasterNode.Id, deviceId, Port.B);
            var second = network.InsertSlave(first.ReturnValue, deviceId, Port.B);
            Assert.True(second.Result, second.ErrorMessage);
            Assert.True(network.AddGroup("G", first.ReturnValue, 2, false).Result);
            Assert.True(network.IsGroupNonFixed("G").ReturnValue);

            var edited = network.EditGroup(first.ReturnValue, 2);

            Assert.True(edited.Result, edited.ErrorMessage);
            Assert.All(network.Slaves, x => Assert.Equal("G", x.Group.GroupName));
            Assert.False(network.EditGroup(first.ReturnValue, 3).Result);
        }

        [Fact]
        public void TagEventFiresOnlyWhenATagChanges()
        {
            var deviceId = Install(Esi, 0x300);
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var first = network.InsertSlave(network.MasterNode.Id, deviceId, Port.B);
            var second = network.InsertSlave(first.ReturnValue, deviceId, Port.B);
            Assert.True(second.Result, second.ErrorMessage);
            var events = 0;
            network.EcatTagsChanged += (s, e) => events++;

            network.Slaves.Single(x => x.Id == first.ReturnValue).IoMapping.IoMappings[0].Symbol = "Lamp";
            network.Slaves.Single(x => x.Id == second.ReturnValue).IoMapping.IoMappings[0].Comment = "spare";

            Assert.Equal(1, events);
        }

        [Fact]
        public void TagOfAnAlignedDoubleWordNamesItsOwnAddress()
        {
            var esi = Esi.Replace("#x300", "#x302").Replace("</RxPdo>",
                "<Entry><Index>#x7000</Index><SubIndex>2</SubIndex><BitLen>32</BitLen><Name>DO32</Name><DataType>UDINT</DataType></Entry></RxPdo>");
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var slave = network.InsertSlave(network.MasterNode.Id, Install(esi, 0x302), Port.B);
            Assert.True(slave.Result, slave.ErrorMessage);
            var mappings = network.Slaves.Single().IoMapping.IoMappings;
            Assert.Equal(2, mappings.Count);
            mappings[0].Symbol = "Word";
            mappings[1].Symbol = "DoubleWord";

            var tags = network.GenerateEcatTagInfosBySecName();

            Assert.True(tags.Result, tags.ErrorMessage);
            Assert.Equal(new[] { "AR0", "AR2" }, tags.ReturnValue.Values.Select(x => x.Address));
        }

        // A slave whose ESI starts object 0x2000 (UINT) at 10 and whose customized setting keeps the ESI's init commands
        // read-only: the slave's own commands are those of the ESI, so the rule check finds them right.
        [Fact]
        public void EsiInitCommandOfAReadonlyCustomizedSlaveIsConsistent()
        {
            var esi = Esi.Replace("#x300", "#x303").Replace("<Fmmu>", @"<Profile><Dictionary><DataTypes><DataType><Name>UINT</Name><BitSize>16</BitSize></DataType></DataTypes><Objects>
          <Object><Index>#x2000</Index><Name>Filter</Name><Type>UINT</Type><BitSize>16</BitSize></Object>
        </Objects></Dictionary></Profile>
        <Fmmu>").Replace("</RxPdo>", "</RxPdo><Mailbox><CoE><InitCmd><Transition>PS</Transition><Index>#x2000</Index><SubIndex>0</SubIndex><Data><Value>0A00</Value></Data></InitCmd></CoE></Mailbox>");
            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            Assert.True(network.InsertSlave(network.MasterNode.Id, Install(esi, 0x303), Port.B).Result);
            const string UseEsi = "<UseOriginalSettingOfEsi>true</UseOriginalSettingOfEsi>";
            File.WriteAllText(Path.Combine(folder, "CustomizedSetting.xml"), $@"<ObledexEtherCAT Version=""1.6""><Master Name=""Controller"" ProdCode=""0x50""><RestrictionByFWVer Version=""1.0"">
  <Info><Unconstrained>true</Unconstrained></Info>
  <NumberRestriction><Count><MaxLen>8</MaxLen></Count><Group Name=""IO""><IdRange Start=""1001"" Length=""10"" /><DeviceGroup>IO</DeviceGroup></Group><UndefinedGroup><IdRange Start=""2000"" Length=""10"" /></UndefinedGroup></NumberRestriction>
  <Group Name=""IO""><Device Name=""IO Slave"" VendorID=""0x1DE"" ProductCode=""0x303""><WithCustomizedSettingByRevisions RevisionNumber=""0x10001"">
    <RevisionNumberRange MinRevisionNumber=""0x10001"" MaxRevisionNumber=""0x10001"" /><OpModes>{UseEsi}</OpModes><InitCmds Readonly=""true"">{UseEsi}</InitCmds><RxPdos>{UseEsi}</RxPdos><TxPdos>{UseEsi}</TxPdos>
  </WithCustomizedSettingByRevisions></Device></Group>
</RestrictionByFWVer></Master></ObledexEtherCAT>");
            ObledexEtherCATReader.SetFolderPath(folder);
            ObledexEtherCATReader.Reload();
            try
            {
                var rules = new XmlCustomizedEtherCATRuleManager(network, master.FWVer, master.ProdCode, false);

                Assert.True(rules.Compile(out var messages, out var consistent).Result);

                Assert.True(consistent, string.Join(Environment.NewLine, messages));
            }
            finally
            {
                ObledexEtherCATReader.ResetFolderPath();
                ObledexEtherCATReader.Reload();
            }
        }

        [Fact]
        public void SlavesFromEsiAreSavedAndLoadedBackAndOneWithoutEsiIsNamed()
        {
            var path = Path.Combine(folder, "ioslave.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var deviceId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DE, ProductCode = 0x300, RevisionNo = 0x10001 });
            Assert.True(deviceId.Result, deviceId.ErrorMessage);

            var network = NewNetwork(Guid.NewGuid(), Guid.NewGuid());
            var first = network.InsertSlave(network.MasterNode.Id, deviceId.ReturnValue, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            var second = network.InsertSlave(first.ReturnValue, deviceId.ReturnValue, Port.B);
            Assert.True(second.Result, second.ErrorMessage);

            var saved = network.GetProjectEcatNetwork().GetSerializeProjectString();
            var project = ProjectEcatNetwork.LoadProjectEcatNetwork(ProjectStructure.PROJECT_FILE_VERSION, saved);
            Assert.True(project.Result, project.ErrorMessage);
            var other = NewNetwork(network.Id, network.MasterNode.Id);
            var loaded = other.ImplementEcatProject(project.ReturnValue, false);
            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal(network.Slaves.Select(x => (x.Id, x.Information.StationAddress)), other.Slaves.Select(x => (x.Id, x.Information.StationAddress)));
            Assert.Equal(second.ReturnValue, other.Slaves.Single(x => x.Id == first.ReturnValue).PortB.ConnectTo.Node.Id);
            Assert.Equal(saved, other.GetProjectEcatNetwork().GetSerializeProjectString());

            // The second slave's ESI is gone: the load's ESI check names it.
            var changed = project.ReturnValue;
            changed.Slaves.Single(x => x.Id == second.ReturnValue).ProjectInformation.ProductCode = 0x301;
            var missing = new List<string>();
            Assert.False(PelreLin.DranoVel.Network.EtherCAT.Network.CheckEsiExistence(changed.GetSlavesNodeEsiInfoList().Select(x => (x.VendorId, x.ProductCode, x.RevisionNo, "IO Slave 16DO")), ref missing));
            Assert.Contains("product code:0x301", Assert.Single(missing));
        }
    }
}
