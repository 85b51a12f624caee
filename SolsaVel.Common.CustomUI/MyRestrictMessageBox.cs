using System.Windows.Forms;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The message box of the configurator: a modal message with the buttons, icon and default
    /// button given.
    /// </summary>
    public static class MyRestrictMessageBox
    {
        /// <summary>
        /// Set once a box has been shown; the caller clears it to learn whether a step showed one.
        /// </summary>
        public static bool IsShownMessageBox { get; set; }

        /// <summary>
        /// True while a box is up.
        /// </summary>
        public static bool IsShowingMessageBox { get; private set; }

        /// <summary>
        /// Set during a bulk step (such as loading a project) once one box has been shown: the
        /// boxes after it are not shown.
        /// </summary>
        public static bool IsSkipDialogAsk { get; set; }

        private static IMessageBoxProvider _provider;

        /// <summary>
        /// A host that shows the dialogs in its own way from now on; null returns to the plain message box.
        /// </summary>
        public static void SetProvider(IMessageBoxProvider provider)
        {
            _provider = provider;
        }

        private static DialogResult Show(System.Func<DialogResult> show)
        {
            if (IsSkipDialogAsk)
                return DialogResult.None;
            // Asked from a task's thread, the box is shown on the program's UI thread (Mono's X11
            // backend does not take windows made on a second thread while the main loop runs).
            var uiForm = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (uiForm != null && uiForm.InvokeRequired)
                return (DialogResult)uiForm.Invoke(new System.Func<DialogResult>(() => Show(show)));
            IsShownMessageBox = true;
            IsShowingMessageBox = true;
            try
            {
                return show();
            }
            finally
            {
                IsShowingMessageBox = false;
            }
        }

        public static DialogResult ShowDialog(string text)
        {
            return Show(() => _provider?.Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) ?? MessageBox.Show(text));
        }

        public static DialogResult ShowDialog(string text, string caption)
        {
            return Show(() => _provider?.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) ?? MessageBox.Show(text, caption));
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(() => _provider?.Show(text, caption, buttons, icon, defaultButton) ?? MessageBox.Show(text, caption, buttons, icon, defaultButton));
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(() => _provider?.Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1) ?? MessageBox.Show(text, caption, buttons, icon));
        }

        /// <summary>The same, modal to the owner window.</summary>
        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption)
        {
            return Show(() => _provider?.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) ?? MessageBox.Show(owner, text, caption));
        }

        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(() => _provider?.Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1) ?? MessageBox.Show(owner, text, caption, buttons, icon));
        }

        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(() => _provider?.Show(text, caption, buttons, icon, defaultButton) ?? MessageBox.Show(owner, text, caption, buttons, icon, defaultButton));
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

    /// <summary>
    /// Shows the program's restricted message boxes for a host that has its own.
    /// </summary>
    public interface IMessageBoxProvider
    {
        DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);
    }
}
