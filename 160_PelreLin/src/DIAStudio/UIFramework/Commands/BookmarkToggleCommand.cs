/*
 * Defines the bookmark-toggle command in the BOP_BOOKMARK group. Initialization runs the base
 * step, then sets its Key, a glyph from PelreLin.DIAStudio.PI and a default shortcut of Ctrl+F12,
 * which saved settings may replace.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkToggleCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_TOGGLE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_AddRemoveBookmark.ico"));
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F12, ModifierKeys.Control);
        }
    }
}
