/*
 * Recent-projects command in BOP_File: after the base setup it sets the BOP_RecentlyProject key
 * and its icon, without a keyboard shortcut.
 */
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 最近使用的项目 命令
    /// </summary>
    public class RecentlyProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_RecentlyProject";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_RecentlyProject.ico"));
        }
    }
}
