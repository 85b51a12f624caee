/*
 * Sets up the command keyed PRG_TransitionStepRight in the PRG_Program group. It uses an
 * SFCIconPath icon and takes Shift+F5 as its shortcut.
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
    public class InsertTransitionRightStepCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // Key and icon share the name TransitionStepRight, which is distinct from
            // StepTransitionRight in InsertStepRightStimuCommand.
            this.Key = "PRG_TransitionStepRight";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_TransitionStepRight));
            // Shift+F5 is the right-hand pair of InsertTransitionLeftStepCommand's Ctrl+Shift+F5.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F5, ModifierKeys.Shift) }));
        }
    }
}
