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

        /// <summary>The filter the graphics uses when it scales images.</summary>
        public System.Drawing.Drawing2D.InterpolationMode InterpolationMode
        {
            get => Graphics.InterpolationMode;
            set => Graphics.InterpolationMode = value;
        }

        public void DrawImage(Image image, float x, float y, float width, float height) => Graphics.DrawImage(image, x, y, width, height);
        public XPaint Paint { get; } = new XPaint();

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) => Graphics.DrawString(text, font, brush, bounds, format);

        public void FillRectangle(Brush brush, Rectangle bounds) => Graphics.FillRectangle(brush, bounds);

        public void DrawImage(Image image, Rectangle bounds) => Graphics.DrawImage(image, bounds);

        public void DrawString(string text, Font font, Brush brush, Point location) => Graphics.DrawString(text, font, brush, location);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds) => Graphics.DrawString(text, font, brush, bounds);

        public void FillRectangle(Color color, Rectangle bounds)
        {
            using (var brush = new SolidBrush(color)) Graphics.FillRectangle(brush, bounds);
        }

        public void DrawImage(Image image, Point location) => Graphics.DrawImage(image, location);

        public void DrawEllipse(Pen pen, Rectangle bounds) => Graphics.DrawEllipse(pen, bounds);

        public void DrawRectangle(Rectangle bounds, Color color, int thickness)
        {
            using (var pen = new Pen(color, thickness)) Graphics.DrawRectangle(pen, bounds);
        }

        public SizeF CalcTextSize(string text, Font font) => Graphics.MeasureString(text ?? string.Empty, font);
    }
}
