using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    /// <summary>
    /// Binds the next-breakpoint command to IDebugFunction. Run calls OnDebugNextBreakpoint, and
    /// Update enables it through DebugStartContinueRunIsEnabled with false, as the step-over and
    /// step-out handlers do.
    /// </summary>
    public class NextBreakPointCommandHandler : ICommandHandler
    {
        private IDebugFunction vm;

        public NextBreakPointCommandHandler(IDebugFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.OnDebugNextBreakpoint();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugStartContinueRunIsEnabled(false);
        }
    }
}
