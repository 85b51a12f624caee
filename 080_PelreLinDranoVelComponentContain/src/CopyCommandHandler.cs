/*
 * Binds a copy command to an IEdit editor. Update enables the command from CanCopy and Run calls
 * Copy. EditCommandHandler creates a fresh instance for each lookup.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class CopyCommandHandler : ICommandHandler
    {
        private readonly IEdit editor;

        public CopyCommandHandler(IEdit editor)
        {
            this.editor = editor;
        }

        public void Run(CommandViewModel command)
        {
            editor.Copy();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = editor.CanCopy();
        }
    }
}
