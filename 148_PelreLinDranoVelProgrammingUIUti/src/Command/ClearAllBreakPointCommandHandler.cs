/*
 * Routes the clear-all-breakpoints command to the injected IDebugFunction. Run calls its
 * breakpoint-clearing method, and Update enables the command exactly when DebugIsEnabled returns
 * true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ClearAllBreakPointCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public ClearAllBreakPointCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugClearBreakpoint();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugIsEnabled();
        }
    }
}
