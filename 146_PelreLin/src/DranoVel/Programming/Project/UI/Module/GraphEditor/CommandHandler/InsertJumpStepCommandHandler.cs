/*
 * Adds a jump step to the canvas. It uses the command's PointData parameter when one is given, and
 * otherwise a new default PointData. The command is enabled while CanEditor reports that editing
 * is allowed.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertJumpStepCommandHandler : SFCCommandHandlerBase
    {
        public InsertJumpStepCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            // Only a null parameter falls back to a default position. A non-null parameter of any
            // type other than PointData adds nothing.
            if (command.CommandParameter != null)
            {
                if (command.CommandParameter is PointData)
                {
                    PointData parameter = command.CommandParameter as PointData;
                    canvasVM.AddJumpStep(parameter);
                }
            }
            else
            {
                canvasVM.AddJumpStep(new PointData());
            }
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanEditor();
        }
    }
}
