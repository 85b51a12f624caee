/*
 * Sets up the command keyed PRG_VAR_MOVE_DOWN in the PRG_Program group. It shows PRG_Down.ico,
 * sets IsCanChangeKeyGesture to false and takes Alt+Down as its shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class MoveDownVariableCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_VAR_MOVE_DOWN";
            this.IsCanChangeKeyGesture = false;
            // PRG_Down.ico is loaded from an inline pack URI. MoveUpVariableCommand loads
            // PRG_Up.ico from the same folder.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Down.ico"));
            // Alt+Down mirrors MoveUpVariableCommand's Alt+Up, so the two differ only in the arrow
            // key.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.Down, ModifierKeys.Alt) })); 
        }
    }
}
