/*
 * Select-all command in BOP_Edit with the NWC_SelectAll key and Ctrl+A, flagged so that its
 * shortcut cannot be changed; it sets no icon.
 */
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 全选 命令
    /// </summary>
    public class SelectAllCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "NWC_SelectAll";

            // Cleared before the helper is called with this command, so the flag is already false
            // when the gesture is requested.
            IsCanChangeKeyGesture = false;
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.A, ModifierKeys.Control);
        }
    }
}
