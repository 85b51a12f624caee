/*
 * Delete handler for the axes list that passes Run back to AxesVarListViewModel.CommandExecuted
 * and Update to CanCommandExecuted. That call leaves the enabled state on the command, and its
 * returned bool is not used here.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    public class DeleteCommandHandler : ICommandHandler
    {
        private AxesVarListViewModel vm;
        public DeleteCommandHandler(AxesVarListViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            this.vm.CommandExecuted(command);
        }

        public void Update(CommandViewModel command)
        {
            vm.CanCommandExecuted(command);
        }
    }
}
