/*
 * Defines the next-bookmark command in the BOP_BOOKMARK group, setting its Key, a pack-resource
 * glyph and a shortcut built from F12 with no modifier.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkNextCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_NEXT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_MoveNextBookmark.ico"));
            // CommandManager.LoadXml can later replace this default with a gesture read from the
            // saved shortcut file.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F12);
        }
    }
}
