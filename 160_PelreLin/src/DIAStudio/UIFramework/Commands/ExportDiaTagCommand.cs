/*
 * Defines the variable-table export command in the BOP_Edit group. After the base initialization
 * it sets its Key and reuses the same BOP_Export glyph as ExportCommand, with no shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class ExportDiaTagCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_EXPORT_VARIABLE_TABLE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Export.ico"));
        }
    }
}
