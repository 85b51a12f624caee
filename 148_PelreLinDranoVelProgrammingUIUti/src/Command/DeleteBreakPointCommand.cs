/*
 * Sets up the command keyed PRG_SetUnsetBreakPoint in the PRG_Program group. It has a CommonPath
 * icon, IsCanChangeKeyGesture set to false and F9 as its only shortcut.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class DeleteBreakPointCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_SetUnsetBreakPoint";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_SetUnsetBreakPoint));
            // F9 is wrapped in a one-element MultiHotKey list. That list goes to
            // KeyGestureHelper.GetKeyGesure together with this command, and the result becomes the
            // command's KeyGesture.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this,new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F9) }));

        }
    }
}
