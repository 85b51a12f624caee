/*
 * Copy command: once the base setup has built the handler-backed Command, it sets the BOP_COPY
 * key, the copy icon from the shared resource assembly and the Ctrl+C gesture, in the BOP_Edit
 * group.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 复制命令
    /// </summary> 
    public class CopyCommand : CommandBases
    {
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_COPY";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Copy.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.C, ModifierKeys.Control);

        }
    }
}
