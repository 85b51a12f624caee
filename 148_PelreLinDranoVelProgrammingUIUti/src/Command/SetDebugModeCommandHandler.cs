/*
 * Binds the debug-start command to IDebugFunction. Run calls OnDebugStart, and Update enables the
 * command only when DebugStartIsEnabled returns true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class SetDebugModeCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public SetDebugModeCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugStart();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartIsEnabled();
        }
    }
}
