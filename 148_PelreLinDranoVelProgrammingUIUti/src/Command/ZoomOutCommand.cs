/*
 * Command in group PRG_Program with key CMS_ZoomOut, an icon loaded by pack URI, and two fixed
 * shortcuts, so that either minus key works with Ctrl.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class ZoomOutCommand : CommandBases
    {
        public override string GroupKey { get { return "PRG_Program"; } }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "CMS_ZoomOut";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ZoomOut.ico"));
            // Ctrl with the keypad Subtract key and Ctrl with the main-keyboard OemMinus key each
            // become one MultiHotKey, and the list goes to the KeyGestureHelper overload that
            // takes several.
            var keys = new List<MultiHotKey>();
            keys.Add(new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.Subtract, ModifierKeys.Control) }));//您在之类添加多个键盘形式的快捷键
            keys.Add(new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.OemMinus, ModifierKeys.Control) }));//您在之类添加多个键盘形式的快捷键
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, keys);
        }
    }
}
