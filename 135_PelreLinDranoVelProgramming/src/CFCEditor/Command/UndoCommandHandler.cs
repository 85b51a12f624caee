/*
 * Connects the framework command to the view model's UndoCommand. Update copies CanExecute(null)
 * into IsEnabled, and Run calls Execute(null), leaving all undo logic to the view model.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class UndoCommandHandler : ICommandHandler
    {
        public UndoCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.UndoCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.UndoCommand.CanExecute( null );
        }

        private CFCViewModel vm;

    }

}
