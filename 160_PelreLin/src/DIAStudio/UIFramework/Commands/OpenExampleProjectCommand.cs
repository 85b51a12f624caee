/*
 * Defines the open-example-project command in the BOP_File group. The base initialization runs
 * first, then its Key and a folder-open glyph from PelreLin.DIAStudio.PI are set.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class OpenExampleProjectCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_OpenExampleProject";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_FolderOpen.ico"));
        }
    }
}
