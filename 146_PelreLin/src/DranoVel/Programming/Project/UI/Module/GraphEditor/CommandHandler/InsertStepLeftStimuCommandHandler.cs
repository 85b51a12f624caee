/*
 * Calls AddStepLeftStimu with a null position. The command is enabled only when
 * CanAddStepLeftStimu, given that same null, returns true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepLeftStimuCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepLeftStimuCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepLeftStimu(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepLeftStimu(null);
        }
    }
}
