/*
 * Print-preview command in BOP_MENU_FILE with the BOP_PRINT key and the print icon it shares with
 * PrintSettingCommand; it has no shortcut.
 */
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 打印预览 命令
    /// </summary>
    public class PrintPreviewCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_FILE";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_PRINT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Print.ico"));
        }
    }
}
