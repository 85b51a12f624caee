/*
 * Extension methods that convert colors between WPF's System.Windows.Media type and the
 * System.Drawing type by copying the alpha, red, green and blue bytes.
 */
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public static class ColorUtility
    {
        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
        {
            System.Windows.Media.Color newColor = System.Windows.Media.Colors.Transparent;
            // The Transparent starting value is always replaced, so the result keeps the source's
            // alpha.
            newColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            return newColor;
        }

        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color)
        {
            System.Drawing.Color newColor = System.Drawing.Color.Transparent;
            newColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            return newColor;
        }
    }
}
