/*
 * Forwards a UI framework command to the view model's RemoveAddressCommand, running it on Run and
 * copying its CanExecute result into the command's IsEnabled flag on Update.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.VariableTable
{
    public class RemoveAddressVariableCommandHandler : ICommandHandler
    {
        private VariableTableViewModel vm;

        public RemoveAddressVariableCommandHandler(VariableTableViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {           
            vm.RemoveAddressCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // Enabled state is refreshed only when Update is called.
            command.IsEnabled = vm.RemoveAddressCommand.CanExecute(null);
        }
    }
}
