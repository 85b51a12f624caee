// Stand-in for DevExpress XtraDiagram: a shape with text content.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public class DiagramShape : DiagramItem
    {
        string content = string.Empty;

        public DiagramShape() : this(DevExpress.Diagram.Core.BasicShapes.Rectangle) { }

        public DiagramShape(DevExpress.Diagram.Core.ShapeDescription shape)
        {
            Shape = shape;
        }

        public DevExpress.Diagram.Core.ShapeDescription Shape { get; set; }

        /// <summary>Where connectors may attach, relative to the shape's size; null for the defaults.</summary>
        public PointCollection ConnectionPoints { get; set; }

        public string Content
        {
            get { return content; }
            set { content = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>Fills and outlines the shape's outline, then draws its text.</summary>
        internal override void Paint(Graphics g, RectangleF bounds, DiagramAppearanceObject appearance)
        {
            using (var path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                switch (Shape?.Kind)
                {
                    case DevExpress.Diagram.Core.ShapeKind.Ellipse: path.AddEllipse(bounds); break;
                    case DevExpress.Diagram.Core.ShapeKind.RoundedRectangle:
                        float r = System.Math.Min(System.Math.Min(bounds.Width, bounds.Height) / 4, 10);
                        if (r <= 0) { path.AddRectangle(bounds); break; }
                        path.AddArc(bounds.X, bounds.Y, 2 * r, 2 * r, 180, 90);
                        path.AddArc(bounds.Right - 2 * r, bounds.Y, 2 * r, 2 * r, 270, 90);
                        path.AddArc(bounds.Right - 2 * r, bounds.Bottom - 2 * r, 2 * r, 2 * r, 0, 90);
                        path.AddArc(bounds.X, bounds.Bottom - 2 * r, 2 * r, 2 * r, 90, 90);
                        path.CloseFigure();
                        break;
                    default: path.AddRectangle(bounds); break;
                }
                if (!appearance.BackColor.IsEmpty && appearance.BackColor.A > 0)
                    using (var back = new SolidBrush(appearance.BackColor)) g.FillPath(back, path);
                if (appearance.BorderSize > 0 && !appearance.BorderColor.IsEmpty && appearance.BorderColor.A > 0)
                    using (var pen = new Pen(appearance.BorderColor, appearance.BorderSize)) g.DrawPath(pen, path);
            }
            if (content.Length == 0) return;
            var format = new StringFormat
            {
                Alignment = appearance.TextOptions.HAlignment == HorzAlignment.Near ? StringAlignment.Near
                    : appearance.TextOptions.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Center,
                LineAlignment = appearance.TextOptions.VAlignment == VertAlignment.Top ? StringAlignment.Near
                    : appearance.TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center
            };
            Color color = appearance.ForeColor.IsEmpty ? Color.Black : appearance.ForeColor;
            using (var brush = new SolidBrush(color))
                g.DrawString(content, appearance.Font ?? SystemFonts.DefaultFont, brush, bounds, format);
        }
    }
}
