/*
 * Defines the clear-all-bookmarks command in the BOP_BOOKMARK group. After the base initialization
 * it sets only its Key and a glyph from a pack resource; no shortcut is assigned.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarksClearAllCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_CLEARALL";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_CloseDoucment.ico"));
        }
    }
}
