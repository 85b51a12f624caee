/*
 * Defines a bookmark command. After the base step, initialization sets its Key and a glyph loaded
 * from a pack URI in the PelreLin.DIAStudio.PI assembly; it assigns no keyboard shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkDisableCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_Bookmark";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_BOOKMARK_DISABLE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_EnableDisable.ico"));
        }
    }
}
