// Stand-in for DevExpress XtraEditors: a user control, a plain WinForms user control.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }
}
