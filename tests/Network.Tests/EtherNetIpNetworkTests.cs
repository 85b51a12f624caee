using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using Xunit;
using EipNetwork = SolsaVel.Network.EtherNetIP.Network;

namespace Network.Tests
{
    /// <summary>
    /// An EtherNet/IP network (040) on an AS controller (036) with two adapter nodes from an EDS,
    /// kept in the project file (V0008) and loaded back.
    /// </summary>
    public class EtherNetIpNetworkTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EtherNetIpNetworkTests", Guid.NewGuid().ToString("N"));

        static EtherNetIpNetworkTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EtherNetIpNetworkTests", "ProgramData"));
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

        private int InstallAsCpu()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AsCpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013205.ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3205" });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private int InstallAdapter()
        {
            var path = Path.Combine(folder, "adapter.eds");
            File.WriteAllText(path, AdapterEds);
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, path).Result);
            var id = DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 5, 1, 2);
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        [Fact]
        public void NetworkWithTwoAdaptersIsSavedAndLoadedBack()
        {
            Directory.CreateDirectory(folder);
            var master = new NodeInfo_AS(Guid.NewGuid(), InstallAsCpu(), null, true, RoughProductSeries.AS300_AH300, null);
            var adapterId = InstallAdapter();
            var network = new EipNetwork(Guid.NewGuid(), master, null, _ => (folder, "station"));

            var first = network.AddNode(adapterId);
            var second = network.AddNode(adapterId);

            Assert.Equal(new[] { first, second }, network.AdapterNodes);
            string Name(NodeInfo_EIP_Slave n) => n.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.UserDefineName;
            uint Ip(NodeInfo_EIP_Slave n) => n.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.PortList.First().IpAddress;
            Assert.NotEqual(Name(first), Name(second));
            Assert.NotEqual(Ip(first), Ip(second));

            var project = new ProjectStructure { Name = "Plant", ProjectVersion = "1.0.0.8" };
            project.Stations.Add(new ProjectStation { Guid = Guid.NewGuid(), MasterNode = master.GetProjectNode() });
            project.Stations[0].Networks.Add(network.GetProjectNetwork());
            var path = Path.Combine(folder, "plant.json");
            File.WriteAllText(path, project.GetSerializeProjectString());
            var loaded = ProjectStructure.LoadProject(path);
            Assert.True(loaded.Result, loaded.ErrorMessage);

            var savedNetwork = Assert.IsType<ProjectNetworkEtherNetIP>(loaded.ReturnValue.Stations[0].Networks.Single());
            var other = new EipNetwork(savedNetwork.Id, master, null, _ => (folder, "station"));
            foreach (var node in savedNetwork.Nodes)
                other.AddNode(node, loaded.ReturnValue);

            Assert.Equal(new[] { first.Id, second.Id }, other.AdapterNodes.Select(x => x.Id));
            Assert.Equal(new[] { Name(first), Name(second) }, other.AdapterNodes.Select(Name));
            Assert.Equal(new[] { Ip(first), Ip(second) }, other.AdapterNodes.Select(Ip));
        }

        [Fact]
        public void AdapterMovedBeforeALaterAdapterLandsBeforeIt()
        {
            Directory.CreateDirectory(folder);
            var master = new NodeInfo_AS(Guid.NewGuid(), InstallAsCpu(), null, true, RoughProductSeries.AS300_AH300, null);
            var adapterId = InstallAdapter();
            var network = new EipNetwork(Guid.NewGuid(), master, null, _ => (folder, "station"));
            var first = network.AddNode(adapterId);
            var second = network.AddNode(adapterId);
            var third = network.AddNode(adapterId);

            Assert.True(network.MoveNode(first.Id, third.Id, false));

            Assert.Equal(new[] { second.Id, first.Id, third.Id }, network.AdapterNodes.Select(x => x.Id));
        }

        [Fact]
        public void ChosenOptionOfAnAdapterParameterIsLoadedBack()
        {
            Directory.CreateDirectory(folder);
            var master = new NodeInfo_AS(Guid.NewGuid(), InstallAsCpu(), null, true, RoughProductSeries.AS300_AH300, null);
            var eds = Path.Combine(folder, "valve.eds");
            File.WriteAllText(eds, AdapterEds.Replace("ProdCode = 5;", "ProdCode = 7;") +
                "\n[Params]\nParam1 = 0, 6, \"20 0F 24 01 30 01\", 0x0000, 0xC6, 1, \"Mode\", \"\", \"\", 0, 1, 0;\nEnum1 = 0, \"Off\", 1, \"On\";\n");
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.EDS, eds).Result);
            var network = new EipNetwork(Guid.NewGuid(), master, null, _ => (folder, "station"));
            var node = network.AddNode(DiaReader.GetDiaDeviceIdByEipIdentity(799, 12, 7, 1, 2).ReturnValue);
            Assert.True(node.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.DeviceParameterValue.Single().SetNewValue("On").Result);

            var project = new ProjectStructure { Name = "Plant", ProjectVersion = "1.0.0.8" };
            project.Stations.Add(new ProjectStation { Guid = Guid.NewGuid(), MasterNode = master.GetProjectNode() });
            project.Stations[0].Networks.Add(network.GetProjectNetwork());
            var path = Path.Combine(folder, "plant.json");
            File.WriteAllText(path, project.GetSerializeProjectString());
            var loaded = ProjectStructure.LoadProject(path);
            Assert.True(loaded.Result, loaded.ErrorMessage);
            var savedNetwork = Assert.IsType<ProjectNetworkEtherNetIP>(loaded.ReturnValue.Stations[0].Networks.Single());
            var other = new EipNetwork(savedNetwork.Id, master, null, _ => (folder, "station"));
            other.AddNode(savedNetwork.Nodes.Single(), loaded.ReturnValue);

            Assert.Equal("1", other.AdapterNodes.Single().CommunicationModuleBaseList.First().FieldBus.EtherNetIp.DeviceParameterValue.Single().SetValue);
        }
    }
}
