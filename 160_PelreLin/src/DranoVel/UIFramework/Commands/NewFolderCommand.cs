/*
 * New-folder command in BOP_MENU_FILE: after the base setup it sets the BOP_NEWFOLDER key and the
 * open-project icon, which it shares with OpenProjectCommand; it has no shortcut.
 */
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 新建文件夹 命令
    /// </summary>
    public class NewFolderCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_FILE";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_NEWFOLDER";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_OpenProject.ico"));
        }
    }
}
