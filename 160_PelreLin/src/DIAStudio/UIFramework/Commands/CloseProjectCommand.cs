/*
 * Defines the close-project command in the BOP_File group, setting its Key, a pack-resource glyph
 * and a default Ctrl+W shortcut after the base initialization.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    /// <summary>
    /// 关闭DIAStudio工程命令
    /// </summary>
    public class CloseProjectCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_File";       

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_CLOSEPROJECT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_CloseProject.ico"));
            // GroupKey and Key together identify this command when CommandManager saves or reloads
            // its shortcut, so renaming either one detaches it from saved settings.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.W, ModifierKeys.Control);
        }
    }
}
