/*
 * Calls AddStepRightStimu with a null position. The command is enabled by CanAddStepRightStimu,
 * which is given the same null argument.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepRightStimuCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepRightStimuCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepRightStimu(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepRightStimu(null);
        }
    }
}
