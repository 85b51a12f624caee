// Stand-in for DevExpress XtraTreeList.Scrolling: the tree list's two scroll bars, placed at its right and bottom edges.
using DockStyle = System.Windows.Forms.DockStyle;
using DevExpress.XtraEditors;

namespace DevExpress.XtraTreeList.Scrolling
{
    public class ScrollInfo
    {
        public ScrollInfo(TreeList treeList)
        {
            VScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
            HScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
            treeList.Controls.Add(VScroll);
            treeList.Controls.Add(HScroll);
        }

        public VScrollBar VScroll { get; }
        public HScrollBar HScroll { get; }
    }
}
