/*
 * Configures the program-group command keyed PRG_AddWatchToMonitorTable. During initialization,
 * after the base setup, it sets a commission icon and a fixed Alt+W shortcut.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class AddVariableToMonitorTableCommand : CommandBases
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

            Key = "PRG_AddWatchToMonitorTable";
            // The icon name includes the subfolder segment "Monitor/", which is passed whole to
            // IconPath.GetCommissionPath.
            Glyph = new BitmapImage(new Uri(IconPath.GetCommissionPath("Monitor/CMS_MonitorTable")));
            IsCanChangeKeyGesture = false;
            // Uses only the Alt modifier, unlike the Alt+Shift gestures of the logger and tracer
            // commands.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new KeyGesture[] { new KeyGesture(System.Windows.Input.Key.W, ModifierKeys.Alt) }));
        }
    }
}
