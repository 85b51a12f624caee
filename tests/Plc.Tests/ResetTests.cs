using System.Threading;
using PelreLin.DranoVel.Plc.Function.PlcReset;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The reset node an AS controller registers ("PlcReset"): its dialog's model resets the
    /// controller when the user picks "initial PLC" and sets it.
    /// </summary>
    public class ResetTests
    {
        [Fact]
        public void InitialPlcResetsTheController()
        {
            using (var online = new OnlineAs())
            {
                var reset = (PlcResetManager)online.Plc.FunctionNode["PlcReset"];
                var viewModel = new PlcResetViewModel(reset.PlcResource);
                viewModel.RadioCommand.Execute("HWC_INITIAL_PLC");
                viewModel.SetCommand.Execute(null);

                Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(viewModel.CommandStatus), 10000));
                Assert.Equal("COM_PLC_INITIAL", viewModel.CommandStatus);
                Assert.Equal(1, online.Controller.Resets);
            }
        }

        [Fact]
        public void ARunningControllerRefusesTheReset()
        {
            using (var online = new OnlineAs())
            {
                online.Controller.State = 1;
                var reset = (PlcResetManager)online.Plc.FunctionNode["PlcReset"];
                var viewModel = new PlcResetViewModel(reset.PlcResource);
                viewModel.RadioCommand.Execute("HWC_INITIAL_PLC");
                viewModel.SetCommand.Execute(null);

                Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(viewModel.CommandStatus), 10000));
                Assert.Equal("COM_E_CANT_CLEAR_ERROR", viewModel.CommandStatus);
                Assert.Equal(0, online.Controller.Resets);
            }
        }
    }
}
