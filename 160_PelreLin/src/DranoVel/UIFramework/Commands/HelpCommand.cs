/*
 * Help command bound to F1 in BOP_MENU_HELP; it is set up in the constructor rather than by
 * overriding OnInitializeCommand.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 帮助命令
    /// </summary>
    public class HelpCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_HELP";

        public HelpCommand()
        {
            // The base constructor already ran this once, so this second call builds a fresh
            // Command and resets both flags before Key is set.
            base.OnInitializeCommand();

            Key = "BOP_MENU_HELP";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Help.ico"));

            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F1);
        }
    }
}
