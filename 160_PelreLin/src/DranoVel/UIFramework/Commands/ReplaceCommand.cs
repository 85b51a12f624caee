/*
 * Replace command in BOP_MENU_EDIT, alongside FindCommand: after the base setup it sets the
 * BOP_REPLACE key, the Ctrl+H gesture and the replace icon.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    public class ReplaceCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_EDIT";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_REPLACE";
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.H, ModifierKeys.Control);

            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Replace.ico"));
        }
    }
}
