using PelreLin.Component.Common.MultiLangMsg;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI
{
    /// <summary>
    /// The message boxes of the components.
    /// </summary>
    public static class DisplayTool
    {
        public static DialogResult MessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return DevExpress.XtraEditors.XtraMessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult MessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return DevExpress.XtraEditors.XtraMessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return DevExpress.XtraEditors.XtraMessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Tells the user that the typed value lies outside min..max.
        /// </summary>
        public static void ShowDialogInputValueOutOfRangeError(string value, string min, string max)
        {
            MessageBox(value + "\n" + ResourceGeneral.TheValueRange + " " + min + " ~ " + max, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
