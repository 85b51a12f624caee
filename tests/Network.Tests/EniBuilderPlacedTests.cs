using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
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
    /// The ENI of an EtherCAT network (038) made by the EniBuilder program that the build places under
    /// Tools\ENIBuilder beside the program (no path set by hand), read back in the tag export; and the
    /// "ERR |" answer of the builder when a slave's ESI is gone from its installed folder.
    /// </summary>
    public class EniBuilderPlacedTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EniBuilderPlacedTests", Guid.NewGuid().ToString("N"));

        static EniBuilderPlacedTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EniBuilderPlacedTests", "ProgramData"));
        }

        public EniBuilderPlacedTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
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
  <Vendor><Id>#x1DE</Id><Name>Vendor B</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x300"" RevisionNo=""#x10001"">DO-Slave</Type>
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

        [Fact]
        public void EniIsMadeByThePlacedBuilderAndReadBack_ThenTheBuilderErrorIsReturned()
        {
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", "ENIBuilder", "EniBuilder.exe")));
            var path = Path.Combine(folder, "doslave.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var esiDevice = new EsiDevice { VendorId = 0x1DE, ProductCode = 0x300, RevisionNo = 0x10001 };
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice);
            Assert.True(id.Result, id.ErrorMessage);
            var network = Network_50MC.GenerateNetwork_15MC(new MasterPort(), Guid.NewGuid(), Guid.NewGuid(), null, _ => (folder, "station"), false);
            var first = network.InsertSlave(network.MasterNode.Id, id.ReturnValue, Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            Assert.True(network.InsertSlave(first.ReturnValue, id.ReturnValue, Port.B).Result);

            // The tag export makes the ENI and lists the units in the slave order it reads back from it.
            var tags = Path.Combine(folder, "tag.ini");
            var result = network.OutputTagToFile_ENI_BUILDER(tags);

            Assert.True(result.Result, result.ErrorMessage);
            var units = File.ReadAllLines(tags).Single(x => x.StartsWith("UnitNameAry=")).Substring("UnitNameAry=".Length);
            Assert.Equal(string.Join(",", network.Slaves.Select(x => $"{x.Information.Name}[{x.Information.StationAddress}]")), units);

            // The installed ESI folder now holds a file of another device only: the builder finds no device
            // for the slaves and answers "ERR |".
            var esiFolder = EsiReader.GetEsiDeviceFolderPath(esiDevice).ReturnValue;
            var aside = Path.Combine(folder, "aside");
            Directory.Move(esiFolder, aside);
            try
            {
                Directory.CreateDirectory(esiFolder);
                File.WriteAllText(Path.Combine(esiFolder, "doslave.xml"), Esi.Replace("#x300", "#x301"));
                var failed = network.OutputEniToFile(Path.Combine(folder, "eni2", "eni.xml"));

                Assert.False(failed.Result);
                Assert.StartsWith("Cannot generate ENI: ", failed.ErrorMessage);
                Assert.Contains("ERR |", failed.ErrorMessage);
                Assert.False(File.Exists(Path.Combine(folder, "eni2", "eni.xml")));
            }
            finally
            {
                Directory.Delete(esiFolder, true);
                Directory.Move(aside, esiFolder);
            }
        }
    }
}
