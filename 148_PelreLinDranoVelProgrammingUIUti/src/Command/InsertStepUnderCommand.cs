/*
 * Sets up the command keyed PRG_InsertStepAfter in the PRG_Program group. It uses an SFCIconPath
 * icon and takes Ctrl+Shift+F1 as its shortcut.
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
    public class InsertStepUnderCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // The key says "After" while the class says "Under". PRG_InsertStepAfter is the string
            // to match.
            this.Key = "PRG_InsertStepAfter";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_InsertStepAfter));
            // Ctrl+Shift+F1 pairs with InsertStepAboveCommand's Shift+F1. Dropping Control here
            // would give both commands the same gesture.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F1, ModifierKeys.Control | ModifierKeys.Shift) }));
        }
    }
}
