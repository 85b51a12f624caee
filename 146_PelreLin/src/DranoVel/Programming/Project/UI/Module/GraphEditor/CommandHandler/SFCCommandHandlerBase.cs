/*
 * Base class for SFC canvas commands. It keeps the canvas view model passed at construction;
 * subclasses act on it in Run and set the command's IsEnabled in Update.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public abstract class SFCCommandHandlerBase : ICommandHandler
    {
        protected ISFCCanvasViewModelBase canvasVM;
        public SFCCommandHandlerBase(ISFCCanvasViewModelBase canvasViewModel)
        {
            canvasVM = canvasViewModel;
        }

        public abstract void Run(CommandViewModel command);

        public abstract void Update(CommandViewModel command);
    }
}
