/*
 * Forwards select-all to the editor controller when a view model and controller exist; Update
 * takes IsEnabled from the controller's general CanEdit flag rather than a select-specific one.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class SelectAllCommandHandler : CommandHandlerBase
    {
        internal SelectAllCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                VM.Controller.SelectAll();
        }

        public override void Update(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                command.IsEnabled = VM.Controller.CanEdit;
        }
    }
}
