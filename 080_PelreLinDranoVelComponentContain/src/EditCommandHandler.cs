/*
 * Chooses a handler for cut, copy, paste or delete by testing the command's type. It builds the
 * matching per-command handler around the same IEdit editor. Lookups for any other command return
 * null.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class EditCommandHandler : ICommandRerouter
    {
        private readonly IEdit _editor;

        public EditCommandHandler(IEdit editor)
        {
            _editor = editor;
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // The type tests run in order and the first match wins; a command that matches none of
            // them leaves the handler null.
            if (command is CutCommand)
            {
                commandHandler = new CutCommandHandler(_editor);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new CopyCommandHandler(_editor);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new PasteCommandHandler(_editor);
            }
            else if(command is DeleteCommand)
            {
                commandHandler = new DeleteCommandHandler(_editor);
            }
            return commandHandler;
        }
    }
}
