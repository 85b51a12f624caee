/*
 * Connects a delete command to an ICommonEdit target: Run has the target delete, and Update
 * enables the command only when the target reports it can delete.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class DeleteCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public DeleteCommandHandler(ICommonEdit command)
        {
           
            this.command = command;
        }
        public void Run(CommandViewModel command)
        {
           
                // The command parameter hides the field, so this.command here is the edit target
                // passed to the constructor.
                this.command.Delete();
           

        }
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.command.CanDelete();

        }
    }
}
