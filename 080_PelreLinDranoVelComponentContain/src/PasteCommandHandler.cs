/*
 * Binds a paste command to an IEdit editor. Update enables the command from CanPaste and Run calls
 * Paste. EditCommandHandler creates a fresh instance for each lookup.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class PasteCommandHandler : ICommandHandler
    {
        private readonly IEdit editor;

        public PasteCommandHandler(IEdit editor)
        {
            this.editor = editor;
        }

        public void Run(CommandViewModel command)
        {
            editor.Paste();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = editor.CanPaste();
        }
    }
}
