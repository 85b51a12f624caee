using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.ProjectTreeManager.AS;
using SolsaVel.Station;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The AS project tree (017) of a station with its controller: the station folder, the
    /// hardware folder, the controller's rack group and the controller module, as the tree shows them.
    /// </summary>
    public class AsProjectTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AsProjectTreeTests", Guid.NewGuid().ToString("N"));

        static AsProjectTreeTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "AsProjectTreeTests", "ProgramData"));
        }

        public AsProjectTreeTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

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

        [Fact]
        public void StationControllerIsShownUnderItsHardwareFolder()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AsCpuDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013205.ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
            Assert.True(import.Result, import.ErrorMessage);
            var cpuId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3205" }).ReturnValue;

            var tree = new BindingListEx<ProjectTreeCustomNodeBase>();
            var station = new Station_AS(Guid.NewGuid(), cpuId, null, (id, buffered) => (folder, folder), tree, default);
            new HWProjectTreeManager_AS(station, new ObservableCollectionEx<StationBase> { station }, tree, () => null, null);

            var nodes = tree.OfType<ASProjectTreeCustomNode>().ToList();
            var stationNode = Assert.Single(nodes, x => x.NodeType == ASStationNodeType.StationFolder);
            var hardware = Assert.Single(nodes, x => x.NodeType == ASStationNodeType.HardwareConfigurationFolder);
            Assert.Equal(stationNode.ID, hardware.ParentID);
            var group = Assert.Single(nodes, x => x.NodeType == ASStationNodeType.GroupFolder);
            Assert.Equal(hardware.ID, group.ParentID);
            var module = Assert.Single(nodes, x => x.NodeType == ASStationNodeType.Module);
            Assert.Equal(group.ID, module.ParentID);
            Assert.Equal(station.MasterNode.GetMainModuleBase().Id, module.ModuleId);
        }
    }
}
