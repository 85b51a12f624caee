using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The AS device view's CPU CAN port dialog (006's Form_SetAsCpuCanPort) on an AS controller:
    /// OK writes the chosen working mode into the CPU's working-mode parameter; Cancel writes nothing.
    /// </summary>
    public class AsCpuCanPortTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AsCpuCanPortTests", Guid.NewGuid().ToString("N"));

        static AsCpuCanPortTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "AsCpuCanPortTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private int InstallCpu()
        {
            string ddf = @"<DDF>
  <Product><OrigVersion FWVer=""1.00""><ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS332T"" ProdCode=""0x3207"" CheckUnit=""0"" ProdaliasLen=""0"" /><ProdDescr ProdFuncName=""CPU"" ProdDescrName=""AS332T"" ProdBriefName=""AS332T"" /><ProdAppear ProdWidth=""1"" /><DataExch MaxParamToD=""0"" /></OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><InstallRestrictions><Module Position=""2"" SupportGroup=""0"" /><CPU RSlotCount=""8"" LSlotCount=""0"" /></InstallRestrictions><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013207.ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3207" });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }

        private static string WorkingMode(SolsaVel.Network.DeviceBase.ModuleBase cpu) =>
            cpu.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == 615).Value;

        [Fact]
        public void OkWritesTheChosenCanPortWorkingModeAndCancelWritesNothing()
        {
            var node = new NodeInfo_AS(Guid.NewGuid(), InstallCpu(), null, true, RoughProductSeries.AS300_AH300, null);
            var cpu = node.GetNodeOperatorAS().GetMainModuleBase();
            Assert.Equal(0, WorkingMode(cpu).ConvertHexStringToInt32());

            using (var form = new Form_SetAsCpuCanPort(node, node.Id, cpu, null))
            {
                form.Show();
                form.Controls.OfType<ComboBox>().Single().SelectedItem = ASCanPortWorkingMode.CANopen_DS301;
                form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal((int)ASCanPortWorkingMode.CANopen_DS301, WorkingMode(cpu).ConvertHexStringToInt32());

            using (var form = new Form_SetAsCpuCanPort(node, node.Id, cpu, null))
            {
                form.Show();
                form.Controls.OfType<ComboBox>().Single().SelectedItem = ASCanPortWorkingMode.AS_Remote_Communication;
                form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
            }
            Assert.Equal((int)ASCanPortWorkingMode.CANopen_DS301, WorkingMode(cpu).ConvertHexStringToInt32());
        }
    }
}
