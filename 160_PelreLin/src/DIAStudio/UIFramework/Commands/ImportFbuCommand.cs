/*
 * Defines an import command in the BOP_Edit group. After the base initialization it sets its Key
 * to BOP_Import_FBU and loads the BOP_Import glyph.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class ImportFbuCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_Import_FBU";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Import.ico"));
        }
    }
}
