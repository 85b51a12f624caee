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


        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }


        private static string WorkingMode(SolsaVel.Network.DeviceBase.ModuleBase cpu) =>
            cpu.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == 615).Value;

        [Fact]
        public void OkWritesTheChosenCanPortWorkingModeAndCancelWritesNothing()
        {
            var node = new NodeInfo_AS(Guid.NewGuid(), AsDescriptionFiles.Install(folder, "0x3207", "AS332T", "CPU"), null, true, RoughProductSeries.AS300_AH300, null);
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
