/*
 * Sets up the command keyed PRG_NextBreakPoint in the PRG_Program group. It takes a CommonPath
 * icon and sets IsCanChangeKeyGesture to false, with no shortcut.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class NextBreakPointCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_NextBreakPoint";
            this.IsCanChangeKeyGesture = false;
            // Unlike DeleteBreakPointCommand, no KeyGesture is assigned after the icon, so this
            // command has no shortcut of its own.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_NextBreakPoint));

        }
    }
}
