/*
 * Binds a delete command to an IEdit editor. Update enables the command from CanDelete and Run
 * calls Delete. EditCommandHandler creates a fresh instance for each lookup.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class DeleteCommandHandler : ICommandHandler
    {
        private readonly IEdit editor;

        public DeleteCommandHandler(IEdit editor)
        {
            this.editor = editor;
        }

        public void Run(CommandViewModel command)
        {
            editor.Delete();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = editor.CanDelete();
        }
    }
}
