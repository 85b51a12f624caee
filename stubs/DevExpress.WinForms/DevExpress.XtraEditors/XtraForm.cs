// Stand-in for DevExpress XtraEditors: a form, a plain WinForms form.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public partial class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
        }

        public FormIconOptions IconOptions { get; }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        bool closeBox = true;

        /// <summary>False leaves the title bar without a close button (WinForms drops its whole control box).</summary>
        public bool CloseBox
        {
            get { return closeBox; }
            set { closeBox = value; if (!value) ControlBox = false; }
        }
    }
}
