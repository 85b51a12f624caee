/*
 * Find command in BOP_MENU_EDIT: after the base setup builds Command, it sets the BOP_FIND key,
 * the Ctrl+F gesture and the find icon from the shared resource assembly.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    public class FindCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_EDIT";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_FIND";
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.F, ModifierKeys.Control);

            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_find.ico"));
        }
    }
}
