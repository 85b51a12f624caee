/*
 * Exit command in BOP_File: after the base setup it sets the BOP_Exit key, the exit icon and the
 * Alt+F4 gesture.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 退出命令
    /// </summary>
    public class ExitCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_Exit";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Exit.ico"));
            // Using Alt alone as the modifier keeps this apart from Ctrl+F4 (online) and
            // Ctrl+Shift+F4 (offline).
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F4, ModifierKeys.Alt);

        }
    }
}
