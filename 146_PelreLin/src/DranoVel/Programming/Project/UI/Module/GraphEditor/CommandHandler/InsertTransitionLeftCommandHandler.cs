/*
 * Adds a transition on the left through AddTransitionLeft. The command is enabled by
 * CanAddTransitionLeft, and both calls receive a null position.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertTransitionLeftCommandHandler : SFCCommandHandlerBase
    {
        public InsertTransitionLeftCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddTransitionLeft(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddTransitionLeft(null);
        }
    }
}
