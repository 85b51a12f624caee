/*
 * Forwards the redo command to the editor controller: Run calls Redo and Update takes IsEnabled
 * from CanRedo, both only when a view model and controller exist.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class RedoCommandHandler : CommandHandlerBase
    {
        internal RedoCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                VM.Controller.Redo();
        }

        public override void Update(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                command.IsEnabled = VM.Controller.CanRedo;
        }
    }
}
