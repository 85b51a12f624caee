/*
 * Sets up the force-off command keyed PRG_ForceOFF, configured entirely in the constructor. It
 * uses the same BOP_NewDevice.ico icon as ForceOnCommand.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ForceOffCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        public ForceOffCommand()
            : base()
        {
            // This runs the base OnInitializeCommand first. The flag, Key and Glyph assignments
            // that follow override whatever it set.
            this.OnInitializeCommand();
            this.IsCanChangeKeyGesture = false;
            this.Key = "PRG_ForceOFF";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico"));
        }
    }
}
