/*
 * Sets up the jump-step insertion command keyed PRG_JumpStep. It uses an icon from SFCIconPath and
 * takes Shift+F6 as its shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class InsertJumpStepCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // IsCanChangeKeyGesture is not assigned here, so it keeps whatever value the base
            // class or its default gives it.
            this.Key = "PRG_JumpStep";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_JumpStep));
            // Shift+F6 is the only F6 binding among the step and transition insert commands in
            // this document.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F6, ModifierKeys.Shift) }));
        }
    }
}
