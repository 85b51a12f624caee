/*
 * Checks each password box as its value changes and turns the matching set button in the view
 * model on or off. The constructor takes a PasswordVM, makes it the data context for the XAML
 * bindings and keeps a reference for the handlers. Six handlers share one shape. The numeral in a
 * handler's name picks the first, second or third password item, and the SetPassword or
 * LevelLockPassword prefix picks which enable flag it writes. A value enables its button only if
 * it passes a hex-digit pattern and then the item's own IsPasswordLegal check.
 */
using DevExpress.Xpf.Editors;
using System.Text.RegularExpressions;
namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor.Password {
    /// <summary>
    /// PasswordView.xaml 的互動邏輯
    /// </summary>
    public partial class PasswordView : System.Windows.Controls.UserControl {
        /// <summary>
        /// The same instance as DataContext, kept typed so the handlers can reach its three
        /// password items without casting.
        /// </summary>
        private PasswordVM passwordVM;
        /// <summary>
        /// No null check is made here, so the handlers rely on a non-null view model when they
        /// dereference it on each edit.
        /// </summary>
        public PasswordView(PasswordVM passwordVM) {
            InitializeComponent();
            this.DataContext = passwordVM;
            this.passwordVM = passwordVM;
        }
        private void SetPasswordBoxEdit1_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            // Values that are not strings, and senders that are not PasswordBoxEdit, return at
            // once and leave the button flag as it was.
            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                // The text must end in one or more of 0-9, A-F or a-f. For example, "1A3F" passes,
                // while "12G" and an empty string both fail.
                string legalString = "[A-Fa-f0-9]+$";
                // Text that fails the pattern is wiped rather than trimmed. The button is disabled
                // on that path.
                if(Regex.IsMatch(text, legalString)) {
                    // The hex form alone does not enable the button: the item's IsPasswordLegal
                    // result decides the flag, so a hex value it rejects still leaves the button
                    // off.
                    if( !passwordVM.FirstPasswordItem.IsPasswordLegal(text))
                        passwordVM.FirstPasswordItem.IsEnableSetPasswordSetButton = false;
                    else
                        passwordVM.FirstPasswordItem.IsEnableSetPasswordSetButton = true;
                }
                else {
                    passwordVM.FirstPasswordItem.IsEnableSetPasswordSetButton = false;
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same checks as the handler above, but the result goes to the first item's level-lock
        /// button flag instead of its set-password flag.
        /// </summary>
        private void LevelLockPasswordBoxEdit1_EditValueChanged(object sender, EditValueChangedEventArgs e) {

            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                string legalString = "[A-Fa-f0-9]+$";
                // An empty box fails this match, so clearing the field always turns this button
                // off.
                if(Regex.IsMatch(text, legalString)) {
                    if( !passwordVM.FirstPasswordItem.IsPasswordLegal(text))
                        passwordVM.FirstPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    else
                        passwordVM.FirstPasswordItem.IsEnableLevelLockPasswordSetButton = true;
                }
                else {
                    passwordVM.FirstPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    // Wiping the box means an invalid entry never stays visible for the level-lock
                    // password.
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same steps as the first handler, applied to the second item's set-password flag.
        /// </summary>
        private void SetPasswordBoxEdit2_EditValueChanged(object sender, EditValueChangedEventArgs e) {

            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                string legalString = "[A-Fa-f0-9]+$";
                if(Regex.IsMatch(text, legalString)) {
                    if( !passwordVM.SecondPasswordItem.IsPasswordLegal(text))
                        passwordVM.SecondPasswordItem.IsEnableSetPasswordSetButton = false;
                    else
                        passwordVM.SecondPasswordItem.IsEnableSetPasswordSetButton = true;
                }
                else {
                    passwordVM.SecondPasswordItem.IsEnableSetPasswordSetButton = false;
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same steps, applied to the second item's level-lock flag.
        /// </summary>
        private void LevelLockPasswordBoxEdit2_EditValueChanged(object sender, EditValueChangedEventArgs e) {

            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                string legalString = "[A-Fa-f0-9]+$";
                if(Regex.IsMatch(text, legalString)) {
                    if( !passwordVM.SecondPasswordItem.IsPasswordLegal(text))
                        passwordVM.SecondPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    else
                        passwordVM.SecondPasswordItem.IsEnableLevelLockPasswordSetButton = true;
                }
                else {
                    passwordVM.SecondPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same steps, applied to the third item's set-password flag.
        /// </summary>
        private void SetPasswordBoxEdit3_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                string legalString = "[A-Fa-f0-9]+$";
                if(Regex.IsMatch(text, legalString)) {
                    if( !passwordVM.ThirdPasswordItem.IsPasswordLegal(text))
                        passwordVM.ThirdPasswordItem.IsEnableSetPasswordSetButton = false;
                    else
                        passwordVM.ThirdPasswordItem.IsEnableSetPasswordSetButton = true;
                }
                else {
                    passwordVM.ThirdPasswordItem.IsEnableSetPasswordSetButton = false;
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same steps, applied to the third item's level-lock flag. This is the last of the six
        /// handlers that share one shape.
        /// </summary>
        private void LevelLockPasswordBoxEdit3_EditValueChanged(object sender, EditValueChangedEventArgs e) {

            if(e.NewValue is string && sender is PasswordBoxEdit) {
                PasswordBoxEdit passwordBoxEdit = sender as PasswordBoxEdit;
                string text = ((sender as PasswordBoxEdit).EditValue as string);
                string legalString = "[A-Fa-f0-9]+$";
                if(Regex.IsMatch(text, legalString)) {
                    // As with the other handlers, IsPasswordLegal runs only after the hex match
                    // succeeds, so it never sees text that failed the pattern.
                    if( !passwordVM.ThirdPasswordItem.IsPasswordLegal(text))
                        passwordVM.ThirdPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    else
                        passwordVM.ThirdPasswordItem.IsEnableLevelLockPasswordSetButton = true;
                }
                else {
                    passwordVM.ThirdPasswordItem.IsEnableLevelLockPasswordSetButton = false;
                    // The box is cleared only on this failed-pattern path. Hex text that
                    // IsPasswordLegal rejects stays in the box with the button disabled.
                    passwordBoxEdit.Text = string.Empty;
                }
            }
        }
    }
}
