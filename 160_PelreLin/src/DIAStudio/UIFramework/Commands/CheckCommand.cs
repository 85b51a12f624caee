/*
 * Defines the check command in the BOP_MENU_OPERATION group. After the base initialization it sets
 * its Key to BOP_MENU_CHECK and loads its glyph from a pack resource, without a shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class CheckCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_MENU_OPERATION";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_MENU_CHECK";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Check.ico"));
        }
    }
}
