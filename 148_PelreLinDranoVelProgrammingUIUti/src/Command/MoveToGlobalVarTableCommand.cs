/*
 * Sets up the command keyed PRG_MOVE_TO_GLOBAL_VARIABLE_TABLE in the PRG_Program group. It sets
 * IsCanChangeKeyGesture to false and binds Alt+A, but assigns no icon.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class MoveToGlobalVarTableCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_MOVE_TO_GLOBAL_VARIABLE_TABLE";
            this.IsCanChangeKeyGesture = false;
            // Alt+A is the only gesture in the MultiHotKey list. No Glyph is assigned, so the
            // command keeps whatever icon value it inherits.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.A, ModifierKeys.Alt) }));
        }
    }
}
