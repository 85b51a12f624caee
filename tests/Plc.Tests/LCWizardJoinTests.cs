using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DescriptionFile;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The load-cell wizard (107-109) where the main application opens it: a load-cell module put in the
    /// controller's rack gets its wizard from 123's HWModuleManager, built from the module's parameter groups.
    /// </summary>
    public class LCWizardJoinTests
    {
        /// <summary>Per channel a measurement group (filter, output) and a calibration group (point count, point weights).</summary>
        private const string LoadCellParameters = @"
  <Parameter><OrigVersion FWVer=""1.00"">
    <Group><Grp-0 Name=""CH1 Measurement"" GroupAttr=""0000"" ParamNo=""1|2"" /><Grp-1 Name=""CH1 Calibration"" GroupAttr=""0000"" ParamNo=""3|4|5|6"" />
      <Grp-2 Name=""CH2 Measurement"" GroupAttr=""0000"" ParamNo=""7|8"" /><Grp-3 Name=""CH2 Calibration"" GroupAttr=""0000"" ParamNo=""9|10|11|12"" /></Group>
    <Param>{0}</Param>
  </OrigVersion></Parameter>";

        internal static void InstallLoadCellModule()
        {
            string param(int no, int min, int max, int def, string type = "u16") =>
                $@"<Param-{no} Name=""P{no}"" Field=""3"" UnitName="""" Address=""0x{no:X4}"" Min=""{min}"" Max=""{max}"" Default=""{def}"" Type=""{type}"" Size=""{(type == "s32" ? 4 : 2)}"" />";
            string parameters = string.Concat(new[] { 0, 6 }.Select(b =>
                param(b + 1, 1, 100, 5) + param(b + 2, 0, 3, 0, "s16") + param(b + 3, 1, 3, 2) + param(b + 4, 0, 200000, 0, "s32") + param(b + 5, 0, 200000, 0, "s32") + param(b + 6, 0, 200000, 0, "s32")));
            string xml = $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""AS300"" ProdType=""AS02LC-A"" ProdCode=""0x0C04"" SerialNumber=""0x1A"" />
    <ProdDescr ProdFuncName=""DIO"" ProdDescrName=""AS02LC-A module"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" SlotNumber=""1"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""0"" />
  </OrigVersion></Product>{string.Format(LoadCellParameters, parameters)}
  <Communication><OrigVersion FWVer=""1.00"" /></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00"" /></Exception>
</DDF>";
            // Written as AsPlc writes its description files.
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            string file = Path.Combine(DdfManager.GetDdfFolder(), "0001", DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Plc, "0x0C04") + ".ddf");
            File.WriteAllText(file, "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
        }

        [Fact]
        public void ALoadCellModulePutInTheRackGetsAWizardBuiltFromItsParameterGroups()
        {
            var plc = AsPlc.NewController();
            InstallLoadCellModule();
            var settings = plc.HardwareConfiguration.GetModuleSettingManager();
            var lc = AddModuleManager.CreateModuleByPartNumber("AS02LC-A");
            Assert.NotNull(lc);
            settings.VirtualRackList.MainRack.AddModuleOnAddModuleIcon(lc);

            var wizard = plc.HardwareConfiguration.GetHWModuleManager().GetLCWizardManagerByModuleID(lc.ID);
            Assert.NotNull(wizard);
            Assert.Equal(0x1A, wizard.LCResource.LCModuleInfo.SerialNumber);
            Assert.Equal(lc.Index, wizard.LCResource.LCModuleInfo.SID);
            // The four groups of the module: channel n's measurement and calibration at 2n and 2n+1.
            var groups = wizard.LCResource.AllLCParameterDicts;
            Assert.Equal(new[] { 2, 4, 2, 4 }, Enumerable.Range(0, 4).Select(g => groups[g].Count));
            Assert.Equal("2", groups[1][0].BufferValueText);
            // The module's limits reach the wizard: a calibration weight above them is refused.
            groups[3][1].BufferValueText = "250000";
            Assert.True(groups[3][1].IsBufferValueTextFormatErrorOrOutOfRange);
            // The module menu's "LC wizard" (ModuleSettingManager.OpenLCWizard) hands this manager the module's current
            // groups; its window (108's LCWizardUserControlView) is WPF, which Mono cannot load.
        }
    }
}
