// Stand-in for DevExpress XtraBars: the strip at one edge of a form that holds the bars docked there.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }

        internal BarDockStyle BarSide
        {
            get
            {
                switch (Dock)
                {
                    case DockStyle.Top: return BarDockStyle.Top;
                    case DockStyle.Bottom: return BarDockStyle.Bottom;
                    case DockStyle.Left: return BarDockStyle.Left;
                    case DockStyle.Right: return BarDockStyle.Right;
                    default: return BarDockStyle.None;
                }
            }
        }
    }
}
