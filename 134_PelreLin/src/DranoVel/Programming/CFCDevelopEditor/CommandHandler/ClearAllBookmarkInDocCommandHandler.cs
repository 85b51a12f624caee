/*
 * Routes the clear-bookmarks-in-document command to the editor view model: Run calls
 * OnClearAllInDocBookmarks, and Update copies BtnClearAllBookmarksInDoc's enabled state from
 * UiCommandManager.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Properties;
using System.Windows.Controls;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class ClearAllBookmarkInDocCommandHandler : CommandHandlerBase
    {
        internal ClearAllBookmarkInDocCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null)
            {
                VM.OnClearAllInDocBookmarks();
            }
        }

        public override void Update(CommandViewModel command)
        {
            // Enablement follows that button rather than being always on as for the clear-all
            // command; without a view model or controller IsEnabled is left as it was.
            if (VM != null && VM.Controller != null)
                command.IsEnabled = VM.UiCommandManager.BtnClearAllBookmarksInDoc.Enabled;
        }
    }
}
