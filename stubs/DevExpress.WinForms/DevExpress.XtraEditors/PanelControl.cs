// Stand-in for DevExpress XtraEditors: a panel, a plain WinForms panel.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel
    {
        public PanelControl()
        {
            Appearance.Changed += (s, e) => AppearanceObjectApplier.Apply(Appearance, this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
}
