/*
 * Forces the target on by calling LockExecute with true. The command is enabled by the same
 * CanLockExecute check that ForceOffCommandHandler uses.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ForceOnCommandHandler : SFCCommandHandlerBase
    {
        public ForceOnCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        /// <summary>
        /// true picks the on state; the off handler differs only in passing false.
        /// </summary>
        public override void Run(CommandViewModel command)
        {
            ((ISFCCanvasViewModelMonitor)canvasVM).LockExecute(true);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanLockExecute();
        }
    }
}
