/*
 * Binds the step-in command to IDebugFunction's OnDebugTraceInto. It is the only handler here
 * whose Update passes true to DebugStartContinueRunIsEnabled.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StepInCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public StepInCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugTraceInto();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(true);
        }
    }
}
