/*
 * Sets up the command keyed PRG_DownloadOnlineEditContent, with a CommonPath icon. This class sets
 * only the key, the gesture flag and the icon. The download call and the enabled check are in
 * DownloadOnlineEditContentCommandHandler.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class DownloadOnlineEditContentCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "PRG_DownloadOnlineEditContent";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_DownloadOnlineEditContent));
        }
    }
}
