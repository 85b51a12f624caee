// Stand-in for DevExpress Utils: puts the set colours and font of an appearance onto a WinForms control.
using System.Windows.Forms;

namespace DevExpress.Utils
{
    internal static class AppearanceObjectApplier
    {
        public static void Apply(AppearanceObject appearance, Control control)
        {
            if (!appearance.BackColor.IsEmpty) control.BackColor = appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) control.ForeColor = appearance.ForeColor;
            if (appearance.Font != null) control.Font = appearance.Font;
        }
    }
}
