/*
 * Open-project command in BOP_File: after the base setup it sets the BOP_OpenProject key, its icon
 * (also used by NewFolderCommand) and the Ctrl+O gesture.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 打开项目命令
    /// </summary>
    public class OpenProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_OpenProject";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_OpenProject.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.O, ModifierKeys.Control);
        }
    }
}
