/*
 * Defines the next-in-document bookmark command, setting its Key, a glyph from
 * PelreLin.DIAStudio.PI and a default shortcut of Alt+F12.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkNextInDocCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_NEXT_IN_DOC";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_NextDocument.ico"));
            // Alt sets this apart from the plain F12 of BookmarkNextCommand in the same group.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F12, ModifierKeys.Alt);
        }
    }
}
