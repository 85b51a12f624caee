/*
 * Registers a falling trigger through the monitor side of the canvas view model. The command is
 * enabled only while CanBeTriggerExecute allows a trigger.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class FallingTriggerRegisterCommandHandler : SFCCommandHandlerBase
    {
        public FallingTriggerRegisterCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        /// <summary>
        /// The cast cannot fail on a non-null view model, because ISFCCanvasViewModelBase inherits
        /// ISFCCanvasViewModelMonitor.
        /// </summary>
        public override void Run(CommandViewModel command)
        {
            ((ISFCCanvasViewModelMonitor)canvasVM).FallingTriggerExecute();
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanBeTriggerExecute();
        }
    }
}
