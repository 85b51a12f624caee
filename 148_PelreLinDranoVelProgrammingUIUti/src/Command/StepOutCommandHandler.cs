/*
 * Binds the step-out command to IDebugFunction. Run calls OnDebugStepOut, and Update enables it
 * from DebugStartContinueRunIsEnabled with a false argument.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StepOutCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public StepOutCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugStepOut();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(false);
        }
    }
}
