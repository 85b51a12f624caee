/*
 * Configures the program-group command keyed PRG_AUTO_ALLOCATE_ADDRESS. During initialization,
 * after the base setup, it sets a pack-URI icon and a fixed shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class AutoAllocateAddressCommand : CommandBases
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

            Key = "PRG_AUTO_ALLOCATE_ADDRESS";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AutoAllocateAddress.ico"));
            // Alt+B is the single gesture in the MultiHotKey; user changes are turned off just
            // above.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new KeyGesture[] { new KeyGesture(System.Windows.Input.Key.B, ModifierKeys.Alt) }));
        }
    }
}
