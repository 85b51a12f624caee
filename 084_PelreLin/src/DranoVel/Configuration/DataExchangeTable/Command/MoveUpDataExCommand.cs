/*
 * Sets up the "move up" data exchange command in the PRG_Program group with an up icon and Alt+Up
 * as its shortcut, under the key NWC_DATAEX_UI_MOVE_UP; IsCanChangeKeyGesture is set to false.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Command
{
    public class MoveUpDataExCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "NWC_DATAEX_UI_MOVE_UP";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Up.ico"));

            // Alt plus Up is wrapped in a MultiHotKey and passed through KeyGestureHelper to
            // produce the gesture.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.Up, ModifierKeys.Alt) }));
        }
    }
}
