// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: measuring helpers.
using System.Drawing;
using System.Windows.Forms;

namespace Dalssoft.DiagramNet
{
    public static class DiagramUtil
    {
        /// <summary>Size of a single-line text in pixels, rounded up.</summary>
        public static Size MeasureString(string text, Font font)
        {
            return TextRenderer.MeasureText(text ?? string.Empty, font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
        }

        /// <summary>Screen DPI relative to the 96 DPI that zoom 1 is drawn for.</summary>
        public static float GetSysScreenRatio()
        {
            using (var g = Graphics.FromHwnd(System.IntPtr.Zero))
                return g.DpiX / 96f;
        }
    }
}
