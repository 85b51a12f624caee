/*
 * Sets up the command keyed PRG_GoToCurrentStep in the PRG_Program group. It uses a CommonPath
 * icon, sets IsCanChangeKeyGesture to false and takes F12 as its shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class GoToCurrentStepCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_GoToCurrentStep";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_GoToCurrentStep));
            // F12 has no modifier keys. It is the only gesture in the MultiHotKey list that
            // KeyGestureHelper turns into this command's KeyGesture.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F12) }));
        }
    }
}
