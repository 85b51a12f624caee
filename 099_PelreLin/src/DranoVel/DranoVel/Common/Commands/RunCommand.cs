/*
 * Defines the run command in the same operation group as compile and stop. On initialization it
 * sets its key, an icon from the Platform images and an F5 shortcut with no modifier that users
 * may not rebind.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System;

namespace PelreLin.DranoVel.DranoVel.Common.Commands
{
    public class RunCommand : CommandBases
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

            this.Key = "BOP_Run";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Run.ico"));
            // The default is a MultiHotKey with one entry, plain F5, resolved through
            // KeyGestureHelper with this command.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.F5) }));
        }
    }
}
