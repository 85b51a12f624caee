/*
 * Undo command in BOP_Edit: after the base setup it sets the BOP_Undo key, the undo icon and
 * Ctrl+Z, pairing with RedoCommand's Ctrl+Y.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 撤销 命令
    /// </summary> 
    public class UndoCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Undo";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Undo.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.Z, ModifierKeys.Control);

        }
    }
}
