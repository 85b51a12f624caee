// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: the drawing parameters a designer paints with.
using System.Drawing;

namespace Diagram.NET
{
    public interface IGraphicParameters
    {
        int GridSize { get; }

        Color BackgroundColor { get; }

        Pen SelectionAreaPen { get; }

        Brush SelectionAreaBrush { get; }
    }

    /// <summary>Parameters a designer starts with before its owner hands in its own.</summary>
    public class DefaultGraphicParameters : IGraphicParameters
    {
        public int GridSize => 10;

        public Color BackgroundColor => Color.White;

        public Pen SelectionAreaPen { get; } = new Pen(Color.RoyalBlue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };

        public Brush SelectionAreaBrush { get; } = new SolidBrush(Color.FromArgb(10, Color.RoyalBlue));
    }
}
