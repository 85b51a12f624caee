/*
 * Defines the reset-breakpoint command in the "PRG_Program" group, showing the set/unset
 * breakpoint icon and bound to F9 without modifiers.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.Programming.UI.Utility.Command
{
    public class ResetBreakPointCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "PRG_Program";
            }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_RESET_BREAK_POINT";
            // F9 stays fixed and cannot be rebound by the user.
            IsCanChangeKeyGesture = false;
            // The glyph URI comes from the shared CommonPath table, unlike the breakpoint context
            // menu, which builds its pack URIs by hand.
            Glyph = new BitmapImage(new Uri(CommonPath.PRG_SetUnsetBreakPoint));
            KeyGesture = KeyGestureHelper.GetKeyGesure(
                this,
                new MultiHotKey(new KeyGesture[]
                {
                    new KeyGesture(System.Windows.Input.Key.F9),
                }));
        }
    }
}
