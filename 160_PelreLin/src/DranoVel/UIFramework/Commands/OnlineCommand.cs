/*
 * Online command in BOP_MENU_OPERATION keyed COM_ONLINE, using the driver-OK icon from the
 * ElementPart images and Ctrl+F4; the offline command adds Shift to the same key.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 在线命令
    /// </summary>
    public class OnlineCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_OPERATION";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "COM_ONLINE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/EPT_DriverStatusOK.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F4, ModifierKeys.Control);
        }
    }
}
