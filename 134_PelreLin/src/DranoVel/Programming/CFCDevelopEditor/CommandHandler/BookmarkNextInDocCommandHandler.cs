/*
 * Routes the next-bookmark-in-document command to the editor view model: Run calls OnNextInDoc,
 * and Update copies the enabled state of BtnBookmarkNextInDoc from UiCommandManager.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class BookmarkNextInDocCommandHandler : CommandHandlerBase
    {
        internal BookmarkNextInDocCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null)
            {
                VM.OnNextInDoc();
            }
        }

        public override void Update(CommandViewModel command)
        {
            // Without a view model or controller, IsEnabled keeps whatever value it already had.
            if (VM != null &&
                VM.Controller != null)
                command.IsEnabled = VM.UiCommandManager.BtnBookmarkNextInDoc.Enabled;
        }
    }
}
