/*
 * Sets up the tag-import command keyed PRG_IMPORT_TAG. Like DeleteUnusedVarsCommand, it assigns
 * only the key and the gesture flag, with no icon or shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ImportSearchTagCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_IMPORT_TAG";
            this.IsCanChangeKeyGesture = false;
        }
    }
}
