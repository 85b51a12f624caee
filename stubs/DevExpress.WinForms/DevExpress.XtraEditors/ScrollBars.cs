// Stand-in for DevExpress XtraEditors: the scroll bars, plain WinForms scroll bars.
namespace DevExpress.XtraEditors
{
    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
    }

    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
    }
}
