/*
 * Routes the toggle-bookmark command to SetResetBookmark on the editor view model, and Update
 * copies BtnToggleBookmark's enabled state from UiCommandManager when a controller exists.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class ToggleBookmarkCommandHandler : CommandHandlerBase
    {
        internal ToggleBookmarkCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            // Run needs only the view model; Update also needs a controller before it touches
            // IsEnabled.
            if (VM != null)
            {
                VM.SetResetBookmark();
            }
        }

        public override void Update(CommandViewModel command)
        {
            if (VM != null &&
                VM.Controller != null)
                command.IsEnabled = VM.UiCommandManager.BtnToggleBookmark.Enabled;
        }
    }
}
