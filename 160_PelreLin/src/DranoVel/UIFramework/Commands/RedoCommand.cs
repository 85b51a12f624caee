/*
 * Redo command in BOP_Edit: after the base setup builds Command, it sets the BOP_Redo key, the
 * redo icon and the Ctrl+Y gesture.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 恢复 命令
    /// </summary> 
    public class RedoCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Redo";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Redo.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.Y, ModifierKeys.Control);
        }
    }
}
