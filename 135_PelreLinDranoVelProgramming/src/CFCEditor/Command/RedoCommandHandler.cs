/*
 * Connects the framework command to the view model's RedoCommand. Update sets IsEnabled from
 * CanExecute(null), so the entry tracks the view model's redo state, and Run calls Execute(null).
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class RedoCommandHandler : ICommandHandler
    {
        public RedoCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.RedoCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.RedoCommand.CanExecute( null );  
        }

        private CFCViewModel vm;
    }

}
