/*
 * Defines the project compile command in the BOP_MENU_OPERATION group. On initialization it sets
 * its key, an icon loaded from a pack resource and a Ctrl+F11 shortcut that users may not rebind.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System;

namespace PelreLin.DranoVel.DranoVel.Common.Commands
{
    public class ProjectCompilerCommand : CommandBases
    {
        #region Override Property
        public override string GroupKey
        {
            get { return "BOP_MENU_OPERATION"; }
        }
        #endregion

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_ProjectCompile";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ProjectCompile.ico"));
            // The default gesture is a MultiHotKey with one entry, Ctrl+F11, resolved through
            // KeyGestureHelper together with this command.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.F11, ModifierKeys.Control) }));
        }
    }
}
