using System.Windows.Forms;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The password prompt of the configurator: a modal dialog with a masked text box, OK and
    /// Cancel.
    /// </summary>
    public static class MyPasswordRequest
    {
        public static DialogResult ShowDialogAskPassword(string caption, out string password)
        {
            return ShowDialogAskPassword(caption, null, out password);
        }

        /// <summary>
        /// The prompt for a new password (the AS-FFTP01 page of 006 sends it to the card).
        /// </summary>
        public static DialogResult ShowDialogChangePassword(out string password)
        {
            return ShowDialogAskPassword("Change password", null, out password);
        }

        /// <summary>
        /// The prompt with the box holding the current password.
        /// </summary>
        public static DialogResult ShowDialogAskPassword(string caption, string currentPassword, out string password)
        {
            using (var form = new Form { Text = caption ?? string.Empty, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new System.Drawing.Size(260, 70) })
            using (var textBox = new TextBox { UseSystemPasswordChar = true, Left = 10, Top = 10, Width = 240, Text = currentPassword ?? string.Empty })
            using (var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 90, Top = 38 })
            using (var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 175, Top = 38 })
            {
                form.Controls.AddRange(new Control[] { textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var result = form.ShowDialog();
                password = result == DialogResult.OK ? textBox.Text : null;
                return result;
            }
        }
    }
}
