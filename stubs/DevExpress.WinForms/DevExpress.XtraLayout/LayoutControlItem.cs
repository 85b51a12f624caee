// Stand-in for DevExpress XtraLayout: a layout cell that holds one control, with its caption to the left.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public class LayoutControlItem : BaseLayoutItem
    {
        Control control;

        public VertAlignment ContentVertAlignment { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public bool TrimClientAreaToControl { get; set; } = true;

        public Control Control
        {
            get { return control; }
            set { control = value; OnVisibilityChanged(); }
        }

        internal override void OnVisibilityChanged()
        {
            if (control != null) control.Visible = Visibility == LayoutVisibility.Always && Parent != null;
        }

        internal override void OnParentChanged() => OnVisibilityChanged();
    }
}
