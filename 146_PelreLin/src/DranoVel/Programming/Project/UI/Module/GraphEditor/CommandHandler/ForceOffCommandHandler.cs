/*
 * Forces the target off by calling LockExecute with false. Enabling follows CanLockExecute, the
 * same check used by force on and both release handlers.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ForceOffCommandHandler : SFCCommandHandlerBase
    {
        public ForceOffCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        /// <summary>
        /// false picks the off state; ForceOnCommandHandler makes the same call with true.
        /// </summary>
        public override void Run(CommandViewModel command)
        {
             ((ISFCCanvasViewModelMonitor)canvasVM).LockExecute(false);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanLockExecute();
        }
    }
}
