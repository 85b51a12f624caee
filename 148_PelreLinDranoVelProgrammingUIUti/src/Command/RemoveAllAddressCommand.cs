/*
 * Command in group PRG_Program with key PRG_VAR_REMOVE_ALL_ADDRESS and a default shortcut that
 * users cannot change.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class RemoveAllAddressCommand : CommandBases
    {
        public override string GroupKey => "PRG_Program";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_VAR_REMOVE_ALL_ADDRESS";
            IsCanChangeKeyGesture = false;
            // Alt+D, wrapped as a MultiHotKey with one chord, goes through KeyGestureHelper, and
            // the result becomes the command's gesture.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.D, ModifierKeys.Alt) }));
        }
    }
}
