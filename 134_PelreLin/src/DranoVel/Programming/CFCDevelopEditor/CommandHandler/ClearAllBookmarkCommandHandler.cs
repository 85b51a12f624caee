/*
 * Routes the clear-all-bookmarks command to the editor view model, which handles it in
 * OnClearAllBookmarks.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Properties;
using System.Windows.Controls;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    class ClearAllBookmarkCommandHandler : CommandHandlerBase
    {
        internal ClearAllBookmarkCommandHandler(CFCEditViewModel vm)
            : base(vm)
        {

        }

        public override void Run(CommandViewModel command)
        {
            if (VM != null)
            {
                VM.OnClearAllBookmarks();
            }
        }

        public override void Update(CommandViewModel command)
        {
            // Enabled whenever a controller exists, with no button state read, unlike the
            // in-document clear command; without a view model or controller the previous IsEnabled
            // is kept.
            if (VM != null && VM.Controller != null)
                command.IsEnabled = true;
        }
    }
}
