/*
 * Connects the framework command to the view model's CopyCommand. Update copies CanExecute(null)
 * into IsEnabled so the entry follows the view model's state, and Run calls Execute with a null
 * parameter.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class CopyCommandHandler : ICommandHandler
    {
        public CopyCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.CopyCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.CopyCommand.CanExecute( null );
        }

        private CFCViewModel vm;
    }

}
