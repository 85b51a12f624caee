/*
 * Handles the instruction-wizard command by forwarding Run to OnInvokeInstructionWizard and taking
 * the enabled state from CanInvokeInstructionWizard, so the view model keeps all the rules for
 * when the wizard may open.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class InstructionWizardCommandHandler : ICommandHandler
    {
        private TextEditorVM vm;

        public InstructionWizardCommandHandler(TextEditorVM vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.OnInvokeInstructionWizard();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CanInvokeInstructionWizard();
        }
    }
}
