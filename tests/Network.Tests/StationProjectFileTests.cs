using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// A station of an AS controller (036's node with the module model of 037) saved to a project
    /// file through the V0008 project-file classes and loaded back into a new node.
    /// </summary>
    public class StationProjectFileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "StationProjectFileTests", Guid.NewGuid().ToString("N"));

        static StationProjectFileTests()
        {
            // The description database follows ProgramData (the first test class of the run sets it).
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "StationProjectFileTests", "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>The DDF of an AS300 CPU: its product and the module modes the model looks up.</summary>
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

        /// <summary>
        /// Installs the DDF as the file manager does (a "0.6" line, then the Base64 of the XML with
        /// the count of its 'I', 'a' and 'n' written into it) and gives the device id.
        /// </summary>
        private int InstallAsCpu()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AsCpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013205.ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3205" });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private static string Text(ProjectNode node) => JsonConvert.SerializeObject(node);

        [Fact]
        public void AsStationSavedToAProjectFileAndLoadedBackEqual()
        {
            var deviceId = InstallAsCpu();
            var node = new NodeInfo_AS(Guid.NewGuid(), deviceId, null, true, RoughProductSeries.AS300_AH300, null) { Remark = "line 1" };
            var rack = node.RackInfoList.First();
            rack.DeviceRangeStartAddressTypeX = 16;
            rack.DeviceRangeStartAddressTypeY = 32;
            var main = node.GetMainModuleBase();
            main.FieldBus.HardwareConfiguration.ProductInfo.Comment = "main controller";
            var saved = node.GetProjectNode();

            var project = new ProjectStructure { Name = "Plant", ProjectVersion = "1.0.0.8" };
            project.Stations.Add(new ProjectStation { Guid = Guid.NewGuid(), MasterNode = saved });
            var file = Path.Combine(folder, "Plant.hwc");
            File.WriteAllText(file, project.GetSerializeProjectString());

            var loaded = ProjectStructure.LoadProject(file);
            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal("1.0.0.8", loaded.ReturnValue.OriginalProjectFileVersion);
            var other = new NodeInfo_AS(Guid.NewGuid(), deviceId, null, true, RoughProductSeries.AS300_AH300, null);
            other.LoadNodeProjectAndReturnMessage(loaded.ReturnValue.Stations.Single().MasterNode, loaded.ReturnValue.OriginalProjectFileVersion, null);

            Assert.Equal(node.Id, other.Id);
            Assert.Equal("main controller", other.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.Comment);
            Assert.Equal(Text(saved), Text(other.GetProjectNode()));
        }

        [Fact]
        public void RackBoardIdFollowsTheRackOrderAndAnUnknownRackIsRefused()
        {
            var node = new NodeInfo_AS(Guid.NewGuid(), InstallAsCpu(), null, true, RoughProductSeries.AS300_AH300, null);
            Assert.Equal(1, node.GetBidByRackId(node.RackInfoList.First().Id).ReturnValue);
            var unknown = node.GetBidByRackId(Guid.NewGuid());
            Assert.False(unknown.Result);
            Assert.Equal(-1, unknown.ReturnValue);
        }

        [Fact]
        public void MissingProjectFileIsReported()
        {
            var loaded = ProjectStructure.LoadProject(Path.Combine(folder, "none.hwc"));
            Assert.False(loaded.Result);
        }
    }
}
