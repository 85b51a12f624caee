// Stand-in for DevExpress XtraEditors: a separator line, a plain WinForms Control that draws one horizontal line.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class SeparatorControl : Control, ISupportInitialize
    {
        public Color LineColor { get; set; } = Color.Gray;
        public int LineThickness { get; set; } = 1;

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(LineColor, LineThickness))
                e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
        }
    }
}
