// Stand-in for DevExpress XtraEditors: a form, a plain WinForms form.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
        }

        public FormIconOptions IconOptions { get; }
    }
}
