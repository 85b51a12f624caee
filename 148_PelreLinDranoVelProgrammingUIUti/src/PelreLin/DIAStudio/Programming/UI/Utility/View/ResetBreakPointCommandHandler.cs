/*
 * Connects a command to a BreakPointViewModel: running it toggles the breakpoint through the view
 * model, and each update copies the view model's debug state into the command's enabled flag.
 */
using PelreLin.DIAStudio.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.UI.Utility.View;

namespace PelreLin.DIAStudio.Programming.UI.Utility.View
{
    public class ResetBreakPointCommandHandler : ICommandHandler
    {
        private BreakPointViewModel vm;

        public ResetBreakPointCommandHandler(BreakPointViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            this.vm.OnDebugSetUnsetBreakpoint();
        }

        public void Update(CommandViewModel command)
        {
            // Re-queried on every update, so the command is disabled whenever DebugIsEnabled
            // returns false.
            command.IsEnabled = this.vm.DebugIsEnabled();
        }
    }
}
