/*
 * Defines a BOP_File command whose initialization, after the base step, sets its Key to
 * BOP_OpenProject and loads the BOP_OpenProject glyph; no shortcut is assigned.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class OpenHw4Command : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_OpenProject";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_OpenProject.ico"));
        }
    }
}
