/*
 * Defines the project-conversion command in the BOP_File group. The base initialization runs
 * first, then its Key and a glyph from PelreLin.DIAStudio.PI are set; no shortcut is given.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    /// <summary>
    /// 转换旧工程命令
    /// </summary>
    public class ConvertOldProjectCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_ProjectConvert";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_ProjectConvert.ico"));
        }
    }
}
