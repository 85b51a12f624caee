/*
 * Defines the clear-bookmarks-in-document command in the BOP_BOOKMARK group, setting its Key and a
 * glyph from PelreLin.DIAStudio.PI after the base initialization, with no shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarksClearAllInDocCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_CLEARALL_IN_DOC";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_RemoveAllBookmarks.ico"));
        }
    }
}
