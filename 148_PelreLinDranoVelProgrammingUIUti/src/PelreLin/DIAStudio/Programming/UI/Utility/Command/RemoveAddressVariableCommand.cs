/*
 * Defines the remove-address-variable command in the "PRG_Program" group, bound to a fixed Alt+D
 * shortcut that users cannot reassign.
 */
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DIAStudio.Programming.UI.Utility.Command
{
    public class RemoveAddressVariableCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "PRG_Program";
            }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_VAR_REMOVE_ADDRESS";
            IsCanChangeKeyGesture = false;
            // The single Alt+D chord is wrapped in a MultiHotKey and resolved through
            // KeyGestureHelper together with this command.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(
                this,
                new MultiHotKey(new KeyGesture[]
                {
                    new KeyGesture(System.Windows.Input.Key.D, ModifierKeys.Alt),
                }));
        }
    }
}
