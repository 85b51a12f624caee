/*
 * Binds the stop-continue-run command to IDebugFunction. Run calls OnDebugStopContinueRun, and
 * Update enables the command only when DebugStopContinueRunIsEnabled returns true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StopContinueRunCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public StopContinueRunCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.OnDebugStopContinueRun();
        }

        public void Update(CommandViewModel command)
        {

            command.IsEnabled = vm.DebugStopContinueRunIsEnabled();
        }
    }
}
