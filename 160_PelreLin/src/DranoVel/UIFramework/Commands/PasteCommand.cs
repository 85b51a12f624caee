/*
 * Paste command in BOP_Edit: after the base setup builds the handler-backed Command, it sets the
 * BOP_PASTE key, the paste icon and the Ctrl+V gesture.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 粘贴 命令
    /// </summary>
    public class PasteCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_PASTE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.V, ModifierKeys.Control);

        }
    }
}
