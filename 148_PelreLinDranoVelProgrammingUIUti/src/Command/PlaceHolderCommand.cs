/*
 * Sets up the command keyed BOP_PLACEHOLDER in the PRG_Program group. It uses BOP_ProjectName.ico
 * from an inline pack URI, sets IsCanChangeKeyGesture to false and has no shortcut.
 */
using System;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class PlaceHolderCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "BOP_PLACEHOLDER";
            this.IsCanChangeKeyGesture = false;
            // The icon is BOP_ProjectName.ico from the Platform images folder, loaded by full pack
            // URI rather than a CommonPath constant.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_ProjectName.ico"));
        }
    }
}
