/*
 * Connects the framework command to the view model's PasteCommand. Update mirrors CanExecute(null)
 * into IsEnabled, and Run calls Execute(null), with no parameter passed in either direction.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    public class PasteCommandHandler : ICommandHandler
    {
        public PasteCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {
            this.vm.PasteCommand.Execute( null );
        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = this.vm.PasteCommand.CanExecute( null );
        }

        private CFCViewModel vm;
    }

}
