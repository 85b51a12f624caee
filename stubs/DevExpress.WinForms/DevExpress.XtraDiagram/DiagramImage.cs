// Stand-in for DevExpress XtraDiagram: an image item.
using System.Drawing;

namespace DevExpress.XtraDiagram
{
    public class DiagramImage : DiagramItem
    {
        Image image;

        public DevExpress.Diagram.Core.StretchMode StretchMode { get; set; }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        internal override void Paint(Graphics g, RectangleF bounds, DiagramAppearanceObject appearance)
        {
            base.Paint(g, bounds, appearance);
            if (image == null) return;
            RectangleF target = bounds;
            if (StretchMode != DevExpress.Diagram.Core.StretchMode.Stretch && image.Width > 0 && image.Height > 0)
            {
                float scaleX = bounds.Width / image.Width, scaleY = bounds.Height / image.Height;
                float scale = StretchMode == DevExpress.Diagram.Core.StretchMode.Uniform ? System.Math.Min(scaleX, scaleY) : System.Math.Max(scaleX, scaleY);
                var size = new SizeF(image.Width * scale, image.Height * scale);
                target = new RectangleF(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
            }
            g.DrawImage(image, target);
        }
    }
}
