using System;
using System.Collections;
using System.IO;
using System.Linq;
using DevExpress.XtraTreeList;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The rack information list under the device view (007's UserControl_RackInfo) for the rack of
    /// an AS controller: it lists the rack's modules and follows a module added to the rack.
    /// </summary>
    public class RackInfoTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RackInfoTests", Guid.NewGuid().ToString("N"));

        static RackInfoTests()
        {
            // The description database follows ProgramData.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "RackInfoTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static string Ddf(string code, string type, string function) => $@"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""{type}"" ProdCode=""{code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""I/O allocation at power on"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><InstallRestrictions><Module Position=""2"" SupportGroup=""0"" /><CPU RSlotCount=""8"" LSlotCount=""0"" /></InstallRestrictions><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        /// <summary>Installs a DDF as the file manager does and gives its device id.</summary>
        private int Install(string code, string type, string function)
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Ddf(code, type, function)));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "0001" + code.Substring(2) + ".ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = code });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private static string[] Rows(System.Windows.Forms.Control view)
        {
            var treeList = view.Controls.Find("treeListGroupInfoList", true).OfType<TreeList>().Single();
            return ((IEnumerable)treeList.DataSource).OfType<UserControl_RackInfo.VM_RackInfo>().Select(x => x.ModuleName).ToArray();
        }

        [Fact]
        public void RackInfoListsTheRackModulesAndAModuleAddedToTheRack()
        {
            var cpuId = Install("0x3205", "AS332T", "CPU");
            var moduleId = Install("0x3281", "AS16AM10N", "DI");
            var node = new NodeInfo_AS(Guid.NewGuid(), cpuId, null, true, RoughProductSeries.AS300_AH300, null);
            var rack = node.RackInfoList.First();

            using (var view = new UserControl_RackInfo())
            {
                view.AttachNodeInfoShell(node);
                view.Initialize(new BuildingBlock { NodeId = node.Id, RackId = rack.Id });
                Assert.Equal(new[] { "AS332T" }, Rows(view));

                var added = node.GetNodeOperatorAS().AddModuleToTail(rack.Id, moduleId, false);
                Assert.True(added.Result, added.ErrorMessage);
                Assert.Equal(new[] { "AS332T", "AS16AM10N" }, Rows(view));
            }
        }
    }
}
