// Stand-in for DevExpress XtraEditors.Container: base of the controls that host in-place editors; a plain WinForms control.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Container
{
    public class EditorContainer : Control
    {
    }
}
