/*
 * Print-project command in BOP_MENU_FILE: after the base setup it sets the BOP_PRINTPROJECT key,
 * its own icon and the Ctrl+P gesture from the key-gesture helper.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 打印项目 命令
    /// </summary>
    public class PrintProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_FILE";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_PRINTPROJECT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PrintProject.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.P, ModifierKeys.Control);

        }
    }
}
