/*
 * Save command in BOP_File: after the base setup it sets the BOP_SAVEPROJECT key, the save icon
 * and the Ctrl+S gesture.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 保存项目命令
    /// </summary> 
    public class SaveProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_SAVEPROJECT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SaveProject.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.S, ModifierKeys.Control);

        }
    }
}
