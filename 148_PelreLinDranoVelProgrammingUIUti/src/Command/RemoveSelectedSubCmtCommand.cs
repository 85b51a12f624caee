/*
 * Command in group PRG_Program with key PRG_VAR_REMOVE_SELECTED_SUBCMT, no icon or shortcut, and a
 * gesture that users cannot change.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class RemoveSelectedSubCmtCommand : CommandBases
    {
        public override string GroupKey => "PRG_Program";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_VAR_REMOVE_SELECTED_SUBCMT";
            IsCanChangeKeyGesture = false;
        }
    }
}
