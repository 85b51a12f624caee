/*
 * Sets up the library-deletion command keyed PRG_LIB_DELETE_LIBRARY in the PRG_Program group. Its
 * delete icon comes from a WPF pack URI and its shortcut is the Delete key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class DeleteLibraryCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            this.Key = "PRG_LIB_DELETE_LIBRARY";
            this.IsCanChangeKeyGesture = false;
            // The pack URI is written inline here. DeleteVariableCommand in this document loads
            // the same BOP_Delete.ico.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Delete.ico"));
            // Delete goes through the MultiHotKey overload. DeleteVariableCommand binds the same
            // key through the overload that takes a Key and a string.
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.Delete) }));
        }
    }
}
