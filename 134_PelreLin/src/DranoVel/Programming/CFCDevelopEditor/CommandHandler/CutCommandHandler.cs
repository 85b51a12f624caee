/*
 * Forwards the cut command to the editor controller: Run calls Cut and Update takes IsEnabled from
 * CanCut, both only when a view model and controller exist.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class CutCommandHandler : CommandHandlerBase
    {
        internal CutCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                VM.Controller.Cut();
        }

        public override void Update(CommandViewModel command)
        {
            if (VM != null && VM.Controller != null)
                command.IsEnabled = VM.Controller.CanCut;
        }
    }
}
