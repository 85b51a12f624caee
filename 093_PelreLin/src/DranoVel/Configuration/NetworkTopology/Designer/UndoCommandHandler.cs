/*
 * Connects a framework command to the undo command of the NetworkTopologyViewModel passed to the
 * constructor. Run executes that command, and Update copies its CanExecute result into the
 * framework command's enabled state.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class UndoCommandHandler : ICommandHandler
    {
        private NetworkTopologyViewModel vm;

        public UndoCommandHandler(NetworkTopologyViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.UndoCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // IsEnabled is set only here, so the button state changes only when the framework
            // calls Update again.
            command.IsEnabled = vm.UndoCommand.CanExecute(null);
        }
    }
}
