/*
 * Sets up the command keyed PRG_TransitionLeft in the PRG_Program group. It uses an SFCIconPath
 * icon and takes Ctrl+Shift+F2 as its shortcut.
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
    public class InsertTransitionLeftCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // IsCanChangeKeyGesture is not assigned, so this command keeps the inherited flag.
            this.Key = "PRG_TransitionLeft";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_TransitionLeft));
            // Shift+F2 alone belongs to InsertTransitionRightCommand, so Control is what marks
            // this left variant.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F2, ModifierKeys.Shift | ModifierKeys.Control) }));
        }
    }
}
