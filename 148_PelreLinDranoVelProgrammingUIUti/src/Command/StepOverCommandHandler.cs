/*
 * Binds the step-over command to IDebugFunction. Run calls OnDebugStepOver, and Update enables it
 * from DebugStartContinueRunIsEnabled called with false.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StepOverCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public StepOverCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.OnDebugStepOver();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(false);
        }
    }
}
