/*
 * Defines a menu command in the "BOP_MENU_OPERATION" group. Initialization gives it the key
 * "BOP_NewDevice", an icon, and a Ctrl+D default shortcut.
 */
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.DranoVel.Common.Commands
{
    public class AddDeviceCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_OPERATION";

        public AddDeviceCommand()
		{
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_NewDevice";
            // With this set to false, the command's key gesture is not marked as user-changeable.
            IsCanChangeKeyGesture = false;
            // Pack URI loads the icon embedded in the PelreLin.DranoVel.PI assembly, not from
            // disk.
            this.Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico"));
            // Ctrl+D is only the default handed to the helper, and KeyGesture takes whatever
            // gesture the helper returns for this command.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new System.Windows.Input.KeyGesture(System.Windows.Input.Key.D, System.Windows.Input.ModifierKeys.Control) }));
        }
    }
}
