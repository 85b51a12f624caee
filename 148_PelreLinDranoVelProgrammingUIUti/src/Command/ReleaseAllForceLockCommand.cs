/*
 * Command in group PRG_Program that is set up in its constructor rather than in an
 * OnInitializeCommand override: the gesture is locked first, base initialization runs, and then
 * the PRG_ReleaseAllForceSetting key and a pack-URI icon are set.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ReleaseAllForceLockCommand : CommandBases
    {
        public override string GroupKey { get { return "PRG_Program"; } }
        public ReleaseAllForceLockCommand() : base()
        {
            IsCanChangeKeyGesture = false;
            base.OnInitializeCommand();
            Key = "PRG_ReleaseAllForceSetting";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico"));
        }
    }
}
