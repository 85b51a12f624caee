/*
 * Sets up the command keyed PRG_StepLeft in the PRG_Program group. It uses an SFCIconPath icon and
 * takes Ctrl+Shift+F3 as its shortcut.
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
    public class InsertStepLeftCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // IsCanChangeKeyGesture is left unassigned, so it keeps its inherited value.
            this.Key = "PRG_StepLeft";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_StepLeft));
            // Ctrl+Shift+F3 differs from InsertStepRightCommand's Shift+F3 only by Control.
            // Changing either modifier set could make the two collide.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F3, ModifierKeys.Control | ModifierKeys.Shift) }));
        }
    }
}
