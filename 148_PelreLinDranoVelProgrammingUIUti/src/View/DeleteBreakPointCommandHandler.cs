/*
 * Links the delete-breakpoint toolbar command to the breakpoint view model. Run deletes the
 * selected item's breakpoint, and Update enables the command only while the target is online and
 * in debug mode.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.UIFramework.Commands;

    // Handler-OnlineCommand
    // 可置放在其他專案, 只要BreakPointViewModel實作對應OnXXX方法即可
    public class DeleteBreakPointCommandHandler : ICommandHandler
    {
        BreakPointViewModel vm;
        public DeleteBreakPointCommandHandler(BreakPointViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnDebugSetUnsetBreakpoint();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DebugIsEnabled();
        }
    }
}
