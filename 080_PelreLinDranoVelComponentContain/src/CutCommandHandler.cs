/*
 * Binds a cut command to an IEdit editor. Update enables the command from CanCut and Run calls
 * Cut. EditCommandHandler creates a fresh instance for each lookup.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    public class CutCommandHandler : ICommandHandler
    {
        private readonly IEdit editor;

        public CutCommandHandler(IEdit editor)
        {
            this.editor = editor;
        }

        public void Run(CommandViewModel command)
        {
            editor.Cut();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = editor.CanCut();
        }
    }
}
