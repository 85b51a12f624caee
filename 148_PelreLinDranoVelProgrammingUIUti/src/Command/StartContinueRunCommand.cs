/*
 * Command in group PRG_Program with key PRG_ContinueRun, a gesture that users cannot change, and
 * an icon built from the shared CommonPath.PRG_ContinueRun path.
 */
using System;
using PelreLin.DranoVel.UIFramework.Commands;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StartContinueRunCommand : CommandBases
    {
        public override string GroupKey => "PRG_Program";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_ContinueRun";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri(CommonPath.PRG_ContinueRun));
        }
    }
}
