/*
 * Sets up the command keyed PRG_StepRight in the PRG_Program group. It uses an SFCIconPath icon
 * and takes Shift+F3 as its shortcut.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class InsertStepRightCommand : CommandBases
    {

        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // IsCanChangeKeyGesture is not set here, unlike the breakpoint and variable commands,
            // so the inherited value applies.
            this.Key = "PRG_StepRight";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_StepRight));
            // Shift+F3 is the right-hand counterpart of InsertStepLeftCommand's Ctrl+Shift+F3.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F3, ModifierKeys.Shift) }));
        }
    }
}
