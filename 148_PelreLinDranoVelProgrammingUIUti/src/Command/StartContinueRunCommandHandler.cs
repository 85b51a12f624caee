/*
 * Binds the continue-run command to IDebugFunction. Run calls OnDebugContinueRun, and Update takes
 * IsEnabled from DebugStartContinueRunIsEnabled(false), the check shared with step-over and
 * next-breakpoint.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StartContinueRunCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public StartContinueRunCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.OnDebugContinueRun();
        }

        public void Update(CommandViewModel command)
        {

            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(false);
        }
    }
}
