/*
 * Import command in BOP_Edit: after the base setup it sets the BOP_Import key and the import icon,
 * and it defines no keyboard shortcut.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 导入命令
    /// </summary>
    public class ImportCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Import";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Import.ico"));
        }
    }
}
