/*
 * Defines the printer-settings command. Unlike the other file commands here, it uses the
 * BOP_MENU_FILE group; after the base initialization it sets its Key and the BOP_Print glyph.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    /// <summary>
    /// 打印机设置
    /// </summary>
    public class PrinterSettingsCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_MENU_FILE";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_PRINT_PRINTER_SETTING";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Print.ico"));
        }
    }
}
