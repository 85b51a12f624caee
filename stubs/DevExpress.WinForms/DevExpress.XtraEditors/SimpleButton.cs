// Stand-in for DevExpress XtraEditors: a push button, a plain WinForms button.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance.Changed += (s, e) => AppearanceObjectApplier.Apply(Appearance, this);
        }

        public new AppearanceObject Appearance { get; } = new AppearanceObject();
        public object StyleController { get; set; }
    }
}
