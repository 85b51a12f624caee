/*
 * Sets up the force-on command keyed PRG_ForceON, configured in the constructor. Apart from its
 * key, it matches ForceOffCommand, including the icon.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ForceOnCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        public ForceOnCommand()
            : base()
        {
            // The base initialization runs before the assignments below, so those assignments
            // decide the final flag, key and icon.
            this.OnInitializeCommand();
            this.IsCanChangeKeyGesture = false;
            this.Key = "PRG_ForceON";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico"));
        }
    }
}
