/*
 * Configures the program-group command keyed PRG_AddWatchToOscilloscopse. During initialization,
 * after the base setup, it sets an icon whose path comes from IconPath.GetCommissionPath and a
 * fixed Alt+Shift+T shortcut.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class AddVariableToDataTracerCommand : CommandBases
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

            Key = "PRG_AddWatchToOscilloscopse";
            Glyph = new BitmapImage(new Uri(IconPath.GetCommissionPath("CMS_Osciliscope")));
            IsCanChangeKeyGesture = false;
            // Uses the same Alt+Shift modifiers as the data-logger command, but T instead of L, so
            // the two shortcuts do not collide.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new KeyGesture[] { new KeyGesture(System.Windows.Input.Key.T, ModifierKeys.Alt | ModifierKeys.Shift) }));
        }
    }
}
