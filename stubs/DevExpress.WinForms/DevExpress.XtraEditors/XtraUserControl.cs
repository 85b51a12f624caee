// Stand-in for DevExpress XtraEditors: a user control, a plain WinForms user control.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
        /// <summary>The look of the control: a font set here is the control's font.</summary>
        public DevExpress.Utils.AppearanceObject Appearance { get; }

        public XtraUserControl()
        {
            Appearance = new DevExpress.Utils.AppearanceObject();
            Appearance.Changed += (s, e) => { if (Appearance.Font != null) Font = Appearance.Font; };
        }
    }
}
