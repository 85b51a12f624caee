/*
 * Calls UnLockAllExecute on the monitor side of the canvas view model. It is enabled by
 * CanLockExecute, so it is available exactly when force on, force off and single release are.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ReleaseAllForceLockCommandHandler : SFCCommandHandlerBase
    {
        public ReleaseAllForceLockCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            ((ISFCCanvasViewModelMonitor)canvasVM).UnLockAllExecute();
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanLockExecute();
        }
    }
}
