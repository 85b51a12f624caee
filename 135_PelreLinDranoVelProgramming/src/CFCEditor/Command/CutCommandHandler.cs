/*
 * Connects the framework command to the view model's CutCommand. Update mirrors CanExecute(null)
 * into IsEnabled, and Run calls Execute(null), so enablement and action both come from the same
 * view model command.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class CutCommandHandler : ICommandHandler
    {
        public CutCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.CutCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.CutCommand.CanExecute( null );
        }

        private CFCViewModel vm;
    }

}
