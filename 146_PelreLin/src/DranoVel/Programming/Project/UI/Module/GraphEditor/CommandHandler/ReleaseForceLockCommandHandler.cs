/*
 * Calls UnLockExecute to release a force lock. Availability comes from CanLockExecute, the check
 * shared with the force on/off and release-all handlers.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ReleaseForceLockCommandHandler : SFCCommandHandlerBase
    {
        public ReleaseForceLockCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            ((ISFCCanvasViewModelMonitor)canvasVM).UnLockExecute();
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanLockExecute();
        }
    }
}
