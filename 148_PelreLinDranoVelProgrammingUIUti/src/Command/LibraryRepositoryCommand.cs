/*
 * Sets up the command keyed PRG_LIBRARY_REPOSITORY in the PRG_Program group. It uses an inline
 * pack URI icon, sets IsCanChangeKeyGesture to false and takes Alt+R as its shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class LibraryRepositoryCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_LIBRARY_REPOSITORY";
            this.IsCanChangeKeyGesture = false;
            // This icon is a PNG from the ElementPart folder, while the other inline icons in this
            // document are .ico files.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Manual.png"));
            // Alt+R is wrapped in a one-element MultiHotKey list and turned into the KeyGesture by
            // KeyGestureHelper, like the other Alt shortcuts here.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.R, ModifierKeys.Alt) }));
        }
    }
}
