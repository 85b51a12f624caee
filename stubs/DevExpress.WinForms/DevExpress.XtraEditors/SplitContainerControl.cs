// Stand-in for DevExpress XtraEditors: two panels with a splitter between them, a plain WinForms split container.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum SplitFixedPanel
    {
        None,
        Panel1,
        Panel2
    }

    public class SplitContainerControl : SplitContainer
    {
        /// <summary>True puts the panels side by side; false puts one above the other.</summary>
        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        }

        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? DevExpress.XtraEditors.Controls.BorderStyles.NoBorder : DevExpress.XtraEditors.Controls.BorderStyles.Default; }
            set { base.BorderStyle = value == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public int SplitterPosition
        {
            get { return SplitterDistance; }
            set { SplitterDistance = value; }
        }

        public new SplitFixedPanel FixedPanel
        {
            get { return (SplitFixedPanel)base.FixedPanel; }
            set { base.FixedPanel = (FixedPanel)value; }
        }
    }
}
