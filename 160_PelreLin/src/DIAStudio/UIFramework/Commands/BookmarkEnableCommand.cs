/*
 * Defines the bookmark-enable command in the BOP_BOOKMARK group. Initialization runs the base
 * step, then sets the Key and a glyph from a pack resource in PelreLin.DIAStudio.PI, and assigns
 * no shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkEnableCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_ENABLE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_ShowHindBookmarkBar.ico"));
        }
    }
}
