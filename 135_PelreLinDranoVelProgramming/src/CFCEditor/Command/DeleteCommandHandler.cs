/*
 * Connects the framework command to the view model's DeleteCommand. Update sets IsEnabled from
 * CanExecute(null), and Run invokes Execute(null), so deletion rules live only in the view model.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class DeleteCommandHandler : ICommandHandler
    {
        public DeleteCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.DeleteCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.DeleteCommand.CanExecute( null );
        }

        private CFCViewModel vm;
    }

}
