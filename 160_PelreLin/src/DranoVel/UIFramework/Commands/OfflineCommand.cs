/*
 * Offline command in BOP_MENU_OPERATION, using the driver-error icon from the ElementPart images
 * and Ctrl+Shift+F4, which differs from the online command's Ctrl+F4 only by Shift.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    ///  离线命令
    /// </summary>
    public  class OfflineCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_OPERATION";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Offline";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/EPT_DriverStatusError.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F4, ModifierKeys.Control | ModifierKeys.Shift);
        }
    }
}
