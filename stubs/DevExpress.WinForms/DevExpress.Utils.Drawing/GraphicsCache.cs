// Stand-in for DevExpress Utils.Drawing: a graphics surface handed to custom-draw handlers, with text and fill helpers.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
        public XPaint Paint { get; } = new XPaint();

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) => Graphics.DrawString(text, font, brush, bounds, format);

        public void FillRectangle(Brush brush, Rectangle bounds) => Graphics.FillRectangle(brush, bounds);

        public void DrawImage(Image image, Rectangle bounds) => Graphics.DrawImage(image, bounds);

        public SizeF CalcTextSize(string text, Font font) => Graphics.MeasureString(text ?? string.Empty, font);
    }
}
