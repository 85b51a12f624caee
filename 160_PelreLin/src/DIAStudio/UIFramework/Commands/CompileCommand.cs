/*
 * Defines the compile command in the BOP_MENU_OPERATION group, setting its Key, a glyph from the
 * Programming image folder and a default F11 shortcut after the base initialization.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class CompileCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_MENU_OPERATION";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "PRG_Compile";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Compileprogram.ico"));
            // The default is F11 with no modifier; a saved shortcut file may replace it on load.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F11);
        }
    }
}
