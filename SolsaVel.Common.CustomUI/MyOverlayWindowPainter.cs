using System;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// Paints the overlay shown over a busy control; the program tells it the theme it paints in.
    /// </summary>
    public static class MyOverlayWindowPainter
    {
        public static Func<EnvironmentSettingThemeStyle> GetThemeStyle { get; set; }
    }
}
