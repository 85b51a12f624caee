using System.Windows.Forms;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The message box of the configurator: a modal message with the buttons, icon and default
    /// button given.
    /// </summary>
    public static class MyRestrictMessageBox
    {
        public static DialogResult ShowDialog(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult ShowDialog(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>The same, modal to the owner window.</summary>
        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption)
        {
            return MessageBox.Show(owner, text, caption);
        }

        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Warns that the value entered lies outside min ~ max.
        /// </summary>
        public static DialogResult ShowDialogInputValueOutOfRangeError(string value, string min, string max)
        {
            return ShowDialog(value + "\n" + SolsaVel.Language.Message.ValueRange + " " + min + " ~ " + max,
                SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
    }
}
