/*
 * Binds a command to IDebugFunction. Run asks it to go to the current step, and Update enables the
 * command from DebugStartContinueRunIsEnabled(false), the same check most stepping handlers use.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class GoToCurrentStepCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public GoToCurrentStepCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugGoToCurrentStep();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(false);
        }
    }
}
