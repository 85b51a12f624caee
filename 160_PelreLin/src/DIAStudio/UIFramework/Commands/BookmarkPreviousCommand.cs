/*
 * Defines the previous-bookmark command in the BOP_BOOKMARK group, setting its Key, a
 * pack-resource glyph and a default shortcut of Shift+F12.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BookmarkPreviousCommand : CommandBases
    {
        public override string GroupKey => "BOP_BOOKMARK";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BOOKMARK_PREVIOUS";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_MovePreviousBookmark.ico"));
            // Unlike the sibling bookmark commands, this one passes the shortcut as a MultiHotKey
            // holding a one-element KeyGesture array, rather than as a key and modifiers.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new KeyGesture[]
            {
                    new KeyGesture(System.Windows.Input.Key.F12, ModifierKeys.Shift)
            }));
        }
    }
}
