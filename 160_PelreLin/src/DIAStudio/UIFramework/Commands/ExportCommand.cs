/*
 * Defines the export command in the BOP_Edit group, setting its Key and the BOP_Export glyph after
 * the base initialization, with no keyboard shortcut assigned.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class ExportCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_EXPORT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Export.ico"));
        }
    }
}
