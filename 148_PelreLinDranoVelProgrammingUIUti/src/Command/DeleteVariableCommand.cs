/*
 * Sets up the variable-deletion command keyed BOP_DELETE in the PRG_Program group. It shows the
 * same delete icon as DeleteLibraryCommand and is bound to the Delete key.
 */
using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class DeleteVariableCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "BOP_DELETE";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Delete.ico"));
            // This overload takes the Key value and the string "Del" directly, instead of a
            // MultiHotKey list like most commands here.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.Delete, "Del");
        }
    }
}
