// Stand-in for DevExpress Utils.Drawing: text drawing helpers, such as text with one part highlighted.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public class XPaint
    {
        /// <summary>
        /// Draws the text; the part from <paramref name="startIndex"/> as long as <paramref name="highlightText"/>
        /// gets the highlight colours (when that part matches the highlight text, ignoring case).
        /// </summary>
        public void DrawMultiColorString(GraphicsCache cache, Rectangle bounds, string text, string highlightText, AppearanceObject appearance,
            StringFormat format, Color highlightForeColor, Color highlightBackColor, bool matchCase, int startIndex)
        {
            Graphics g = cache.Graphics;
            Font font = appearance.GetFont();
            text = text ?? string.Empty;
            int length = highlightText?.Length ?? 0;
            bool found = startIndex >= 0 && length > 0 && startIndex + length <= text.Length
                && string.Compare(text, startIndex, highlightText, 0, length, !matchCase) == 0;
            if (!found)
            {
                using (Brush brush = appearance.GetForeBrush(cache)) g.DrawString(text, font, brush, bounds, format);
                return;
            }
            string before = text.Substring(0, startIndex), part = text.Substring(startIndex, length), after = text.Substring(startIndex + length);
            var noPadding = StringFormat.GenericTypographic;
            float x = bounds.X;
            float y = bounds.Y + (bounds.Height - font.GetHeight(g)) / 2;
            using (Brush fore = appearance.GetForeBrush(cache))
            using (var highFore = new SolidBrush(highlightForeColor))
            using (var highBack = new SolidBrush(highlightBackColor))
            {
                g.DrawString(before, font, fore, x, y, noPadding);
                x += g.MeasureString(before, font, PointF.Empty, noPadding).Width;
                SizeF partSize = g.MeasureString(part, font, PointF.Empty, noPadding);
                g.FillRectangle(highBack, x, y, partSize.Width, partSize.Height);
                g.DrawString(part, font, highFore, x, y, noPadding);
                x += partSize.Width;
                g.DrawString(after, font, fore, x, y, noPadding);
            }
        }
    }
}
