/*
 * Registers a rising trigger through the monitor side of the canvas view model. It is enabled by
 * CanBeTriggerExecute, the same check the falling trigger handler uses.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class RisingTriggerRegisterCommandHandler : SFCCommandHandlerBase
    {
        public RisingTriggerRegisterCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        /// <summary>
        /// The cast always holds for a non-null view model, since the base interface extends
        /// ISFCCanvasViewModelMonitor.
        /// </summary>
        public override void Run(CommandViewModel command)
        {
            ((ISFCCanvasViewModelMonitor)canvasVM).RisingTriggerExecute();
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = ((ISFCCanvasViewModelMonitor)canvasVM).CanBeTriggerExecute();
        }
    }
}
