/*
 * Routes the previous-bookmark-in-document command to the editor view model: Run calls
 * OnPreviousInDoc, and Update copies the enabled state of BtnBookmarkPreviousInDoc from
 * UiCommandManager.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class BookmarkPreviousInDocCommandHandler : CommandHandlerBase
    {
        internal BookmarkPreviousInDocCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null)
            {
                VM.OnPreviousInDoc();
            }
        }

        public override void Update(CommandViewModel command)
        {
            // Run checks only the view model, while Update also needs a controller and otherwise
            // leaves IsEnabled unchanged.
            if (VM != null &&
                VM.Controller != null)
                command.IsEnabled = VM.UiCommandManager.BtnBookmarkPreviousInDoc.Enabled;
        }
    }
}
