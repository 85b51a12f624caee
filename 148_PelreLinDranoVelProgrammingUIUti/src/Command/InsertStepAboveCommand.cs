/*
 * Sets up the command keyed PRG_InsertStepBefore in the PRG_Program group. It uses an SFCIconPath
 * icon and takes Shift+F1 as its shortcut.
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
    public class InsertStepAboveCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // The key says "Before" although the class says "Above". Anything looking this command
            // up by key must use PRG_InsertStepBefore.
            this.Key = "PRG_InsertStepBefore";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(SFCIconPath.PRG_InsertStepBefore));
            // Shift+F1 pairs with Ctrl+Shift+F1, which InsertStepUnderCommand uses for
            // PRG_InsertStepAfter. The modifier alone tells the two apart.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.F1, ModifierKeys.Shift) }));
        }
    }
}
