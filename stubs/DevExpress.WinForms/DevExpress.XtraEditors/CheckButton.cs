// Stand-in for DevExpress XtraEditors: a toggle button, a WinForms check box drawn as a button.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class CheckButton : CheckBox
    {
        public CheckButton()
        {
            Appearance = System.Windows.Forms.Appearance.Button;
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        }
    }
}
