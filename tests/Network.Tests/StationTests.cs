using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using Xunit;
using EcatNetwork = SolsaVel.Network.EtherCAT.Network;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;

namespace Network.Tests
{
    /// <summary>
    /// An AS station (047) with its controller, an EtherNet/IP network of two adapters and an
    /// EtherCAT network of two slaves on the controller's port, saved to a project file as the
    /// configurator writes it and loaded back into a new station.
    /// </summary>
    public class StationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "StationTests", Guid.NewGuid().ToString("N"));

        static StationTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "StationTests", "ProgramData"));
        }

        public StationTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private const string AsCpuDdf = @"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS332T"" ProdCode=""0x3205"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""CPU"" ProdBriefName=""CPU"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        private const string AdapterEds =
            "[File]\nDescText = \"Adapter\";\nCreateDate = 01-01-2020;\nCreateTime = 12:00:00;\nRevision = 1.1;\n\n" +
            "[Device]\nVendCode = 799;\nVendName = \"Vendor B\";\nProdType = 12;\nProdTypeStr = \"Communications Adapter\";\n" +
            "ProdCode = 5;\nMajRev = 1;\nMinRev = 2;\nProdName = \"IO Adapter\";\nCatalog = \"AD-1\";\n\n" +
            "[Device Classification]\nClass1 = EtherNetIP;\n";

        private const string SlaveEsi = @"<?xml version=""1.0"" encoding=""utf-8""?>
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

        private void Install(FileTypeCode type, string name, string content)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            var import = DiaReader.ImportDescriptionFromFilePath(type, path);
            Assert.True(import.Result, import.ErrorMessage);
        }

        private int InstallAsCpu()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AsCpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            Install(FileTypeCode.DDF, "00013205.ddf", "0.6\n" + xml.Insert(count, count.ToString()));
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3205" });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private Station_AS NewStation(Guid stationId, int deviceId, Guid masterNodeId) =>
            new Station_AS(stationId, deviceId, null, (id, buffered) => (folder, folder), new BindingListEx<ProjectTreeCustomNodeBase>(), masterNodeId);

        /// <summary>The station as the configurator writes it into the project file.</summary>
        private static ProjectStation Save(StationBase station)
        {
            var saved = new ProjectStation { Guid = station.Id, MasterNode = station.GetNodeOperator(station.MasterNodeId).GetProjectNode() };
            saved.Networks.AddRange(station.Networks.OfType<NetworkBusType>().Select(x => x.GetProjectNetwork()).OfType<ProjectNetworkEtherNetIP>());
            saved.EcatNetworks.AddRange(station.Networks.OfType<EcatNetwork>().Select(x => x.GetProjectEcatNetwork()));
            return saved;
        }

        [Fact]
        public void StationWithEtherNetIpAndEtherCATNetworksIsSavedAndLoadedBackEqual()
        {
            var cpuId = InstallAsCpu();
            Install(FileTypeCode.EDS, "adapter.eds", AdapterEds);
            var adapterId = DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 5, 1, 2).ReturnValue;
            Install(FileTypeCode.ESI, "ioslave.xml", SlaveEsi);
            var slaveId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DD, ProductCode = 0x200, RevisionNo = 0x10001 }).ReturnValue;

            var station = NewStation(Guid.NewGuid(), cpuId, default);
            var block = station.GetBuildingBlockByModuleBase(station.MasterNode.GetMainModuleBase());
            var eip = Assert.IsType<EipNetwork>(station.AddNetwork(block, ProtocolType.EtherNetIp));
            eip.AddNode(adapterId);
            eip.AddNode(adapterId);
            var ecat = Assert.IsAssignableFrom<EcatNetwork>(station.AddNetwork(block, ProtocolType.EtherCAT));
            var first = ecat.InsertSlave(ecat.MasterNode.Id, slaveId, SolsaVel.ProjectFile.V0008.Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            Assert.True(ecat.InsertSlave(first.ReturnValue, slaveId, SolsaVel.ProjectFile.V0008.Port.B).Result);
            Assert.Same(eip, station.AddNetwork(block, ProtocolType.EtherNetIp));

            var project = new ProjectStructure { Name = "Plant", ProjectVersion = "1.0.0.8" };
            project.Stations.Add(Save(station));
            var path = Path.Combine(folder, "plant.json");
            File.WriteAllText(path, project.GetSerializeProjectString());
            var loaded = ProjectStructure.LoadProject(path);
            Assert.True(loaded.Result, loaded.ErrorMessage);

            var savedStation = loaded.ReturnValue.Stations.Single();
            var other = NewStation(savedStation.Guid, cpuId, savedStation.MasterNode.Guid);
            other.GetNodeOperator(other.MasterNodeId).LoadNodeProjectAndReturnMessage(savedStation.MasterNode, loaded.ReturnValue.OriginalProjectFileVersion, null);
            // The test controller's DDF declares no EtherNet/IP port, so the station's file loader for
            // that network (which restores the master's port settings) is not used: its nodes go in as it adds them.
            foreach (ProjectNetworkEtherNetIP network in savedStation.Networks)
            {
                var restored = (EipNetwork)other.AddNetwork(block, ProtocolType.EtherNetIp);
                restored.Id = network.Id;
                foreach (var node in network.Nodes)
                    restored.AddNode(node, loaded.ReturnValue);
            }
            foreach (var network in savedStation.EcatNetworks)
                other.AddEcatNetwork(network);

            Assert.Equal(station.GetAllNodeId(), other.GetAllNodeId());
            var again = new ProjectStructure { Name = "Plant", ProjectVersion = "1.0.0.8" };
            again.Stations.Add(Save(other));
            Assert.Equal(project.GetSerializeProjectString(), again.GetSerializeProjectString());
        }
    }
}
