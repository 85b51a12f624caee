/*
 * Configures the program-group command keyed PRG_ClearAllBreakPoint with an icon taken from
 * IconPath.CommonPath. It assigns no KeyGesture, so the shortcut stays whatever base
 * initialization left.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ClearAllBreakPointCommand : CommandBases
    {
        #region 屬性

        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        #endregion 屬性

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "PRG_ClearAllBreakPoint";
            IsCanChangeKeyGesture = false;
            // The icon path is read from a static member rather than built by a method call.
            Glyph = new BitmapImage(new Uri(IconPath.CommonPath.PRG_ClearAllBreakPoint));
        }
    }
}
