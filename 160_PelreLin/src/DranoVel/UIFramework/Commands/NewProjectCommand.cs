/*
 * New-project command in BOP_File: after the base setup it sets the BOP_NEWPROJECT key and its
 * icon, and it requests the Ctrl+N gesture from the key-gesture helper, passing this command.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 新建项目 命令
    /// </summary>
    public class NewProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_NEWPROJECT";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewProject.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.N, ModifierKeys.Control);
        }
    }
}
