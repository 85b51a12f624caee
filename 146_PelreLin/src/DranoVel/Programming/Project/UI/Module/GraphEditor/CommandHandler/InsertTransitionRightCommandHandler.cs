/*
 * Adds a transition on the right through AddTransitionRight. The command is enabled by
 * CanAddTransitionRight, and both calls receive a null position.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertTransitionRightCommandHandler : SFCCommandHandlerBase
    {
        public InsertTransitionRightCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddTransitionRight(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddTransitionRight(null);
        }
    }
}
