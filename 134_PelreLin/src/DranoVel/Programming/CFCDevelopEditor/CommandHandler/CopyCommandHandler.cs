/*
 * Forwards the copy command to the editor controller: Run calls Copy(false) and Update takes
 * IsEnabled from CanCopy, both only when a view model and controller exist.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class CopyCommandHandler : CommandHandlerBase
    {
        internal CopyCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                VM.Controller.Copy(false);
        }

        public override void Update(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                command.IsEnabled = VM.Controller.CanCopy;
        }
    }
}
