// Stand-in for DevExpress XtraEditors: a panel that scrolls its content, a plain WinForms panel with AutoScroll.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraScrollableControl : Panel
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
        }

        /// <summary>Touch scrolling; a WinForms panel scrolls by touch as by mouse, so this only records the choice.</summary>
        public bool AllowTouchScroll { get; set; }
    }
}
