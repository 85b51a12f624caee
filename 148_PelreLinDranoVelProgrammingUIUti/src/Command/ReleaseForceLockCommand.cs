/*
 * Command in group PRG_Program that is set up in its constructor: the gesture is locked, base
 * initialization runs, and then the PRG_ReleaseForceSetting key and a pack-URI icon are set.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ReleaseForceLockCommand : CommandBases
    {
        public override string GroupKey { get { return "PRG_Program"; } }
        public ReleaseForceLockCommand() : base()
        {
            IsCanChangeKeyGesture = false;
            base.OnInitializeCommand();
            Key = "PRG_ReleaseForceSetting";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico"));
        }
    }
}
