/*
 * Command in group PRG_Program with key PRG_StepOut, an icon from CommonPath, and a fixed default
 * shortcut.
 */
using System;
using PelreLin.DranoVel.UIFramework.Commands;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class StepOutCommand : CommandBases
    {
        public override string GroupKey => "PRG_Program";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_StepOut";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri(CommonPath.PRG_StepOver));
            // F11 with no modifier, wrapped as a MultiHotKey with one chord, is passed through
            // KeyGestureHelper, and the result becomes the command's gesture.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.F11) }));
        }
    }
}
