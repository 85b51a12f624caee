/*
 * Cut command: once the base setup has built the handler-backed Command, it sets the BOP_Cut key,
 * the cut icon from the shared resource assembly and the Ctrl+X gesture, in the BOP_Edit group.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 剪切命令
    /// </summary>
    public class CutCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Cut";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Cut.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.X, ModifierKeys.Control);

        }
    }
}
