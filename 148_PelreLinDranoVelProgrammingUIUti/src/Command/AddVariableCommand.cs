/*
 * Configures the program-group command keyed PRG_BASICDESIGNER_VAR_ADD. During initialization it
 * sets its key, an icon loaded from a pack URI, and a fixed shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class AddVariableCommand : CommandBases
    {
        #region 屬性

        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        #endregion 屬性

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "PRG_BASICDESIGNER_VAR_ADD";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico"));
            // Plain Insert with no modifiers, wrapped in a one-gesture MultiHotKey;
            // AddLibraryCommand sets this same gesture and the same icon.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new KeyGesture[] { new KeyGesture(System.Windows.Input.Key.Insert) }));
        }
    }
}
