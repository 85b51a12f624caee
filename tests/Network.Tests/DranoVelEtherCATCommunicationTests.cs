using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Station;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The main application's EtherCAT communication (203) on an AS controller's EtherCAT network (120):
    /// the bus is scanned on a controller stand-in and compared with the configured slaves.
    /// </summary>
    public class DranoVelEtherCATCommunicationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DranoVelEtherCATCommunicationTests", Guid.NewGuid().ToString("N"));

        static DranoVelEtherCATCommunicationTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "DranoVelEtherCATCommunicationTests", "ProgramData"));
        }

        public DranoVelEtherCATCommunicationTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private const string AsCpuDdf = @"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS332T"" ProdCode=""0x32E7"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""CPU"" ProdBriefName=""CPU"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode><Module Code=""5A10"" /><CPU Code=""5A10"" /></MachineCode><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        private const string SlaveEsi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1DF</Id><Name>Vendor C</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x400"" RevisionNo=""#x10001"">IO-Slave</Type>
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

        private int Install(FileTypeCode type, string name, string content, Func<MyResult<int>> id)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            var import = DiaReader.ImportDescriptionFromFilePath(type, path);
            Assert.True(import.Result, import.ErrorMessage);
            var found = id();
            Assert.True(found.Result, found.ErrorMessage);
            return found.ReturnValue;
        }

        /// <summary>An AS controller's EtherCAT network with two slaves added from the test's ESI.</summary>
        internal Network_ASFECAT NewNetworkWithTwoSlaves()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AsCpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var cpuId = Install(FileTypeCode.DDF, "000132E7.ddf", "0.6\n" + xml.Insert(count, count.ToString()),
                () => DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x32E7" }));
            var slaveId = Install(FileTypeCode.ESI, "ioslave8.xml", SlaveEsi,
                () => DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = 0x1DF, ProductCode = 0x400, RevisionNo = 0x10001 }));

            var station = new Station_AS(Guid.NewGuid(), cpuId, null, (id, buffered) => (folder, folder), new BindingListEx<ProjectTreeCustomNodeBase>(), default);
            var cpu = station.MasterNode.GetMainModuleBase();
            var network = new Network_ASFECAT(new ECATMasterModuleInfo(cpu), Guid.NewGuid(), Guid.NewGuid(), null, _ => (folder, "station"), IoMappingResetMessageBoxDefault.Instance);
            var first = network.InsertSlave(network.MasterNode.Id, slaveId, SolsaVel.ProjectFile.V0008.Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            Assert.True(network.InsertSlave(first.ReturnValue, slaveId, SolsaVel.ProjectFile.V0008.Port.B).Result);
            return network;
        }

        [Fact]
        public void NamedPdoEntriesOfTheSlavesGetProcessImageAddressesInBusOrder()
        {
            var network = NewNetworkWithTwoSlaves();
            var entries = network.Slaves.OrderBy(x => x.Information.StationAddress).Select(x => x.IoMapping.IoMappings.Single()).ToList();
            Assert.True(entries[0].SetNewValue("Door").Result);
            Assert.True(entries[1].SetNewValue("Lamp").Result);

            var tags = network.GenerateEcatTagInfosBySecName();

            Assert.True(tags.Result, tags.ErrorMessage);
            // Each 8-bit input takes one word of the AR area; on an AS controller the area starts at 0.
            Assert.Equal(new[] { ("Door", "AR0"), ("Lamp", "AR1") }, tags.ReturnValue.Values.Select(x => (x.Variable, x.Address)));
        }

        [Fact]
        public void ScanOfTheBusIsComparedWithTheConfiguredSlaves()
        {
            var network = NewNetworkWithTwoSlaves();

            // The controller is reached as the application reaches it, through the communication manager.
            using (var controller = new AsEcatMaster { CpuCode = 0x5A10 })
            using (new CommgrHost())
            {
                controller.Bus.Add((0x1DF, 0x400, 0x10001));
                controller.Bus.Add((0x1DF, 0x401, 0x10001));
                var setting = new ConnectorSetting { DataSource = new CommgrConnectorSource { DriverId = 3, DriverName = "Ethernet1", TargetIpAddressInfo = new IpAddressInfo { IpAddress = "127.0.0.1", Port = controller.Port } } };
                var communication = EtherCATCommunicationFactory.GetEtherCATCommunication_ASFECAT(setting, network);

                var scan = communication.ScanSlaves(null, new ReferenceBool(false));

                Assert.True(scan.Result, scan.ErrorMessage);
                var found = scan.ReturnValue.Select(x => (x.VendorId, x.ProductCode, x.RevisionNo)).ToList();
                var configured = network.Slaves.OrderBy(x => x.Information.StationAddress)
                    .Select(x => (x.Information.VendorId, x.Information.ProductCode, x.Information.RevisionNo)).ToList();
                Assert.Equal(2, found.Count);
                Assert.Equal(configured[0], found[0]);
                Assert.NotEqual(configured[1], found[1]);
            }
        }
    }
}
