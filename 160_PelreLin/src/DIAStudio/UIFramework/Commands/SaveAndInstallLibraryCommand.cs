/*
 * Defines the save-and-install library command in the BOP_File group. After the base
 * initialization it sets its Key and takes its glyph from the Commission image folder of
 * PelreLin.DIAStudio.PI.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class SaveAndInstallLibraryCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_File";
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_LIB_PROJECT_SAVE_AND_INSTALL";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Commission/CMS_VersionConversion.ico"));
        }
    }
}
