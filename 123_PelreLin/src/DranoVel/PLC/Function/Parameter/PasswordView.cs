/*
 * A WPF user control that either asks for one password or collects a current password, a new
 * password and its confirmation, depending on the request mode given to the constructor. The
 * constructor creates a PasswordViewModel, makes it the DataContext, shows the matching group box
 * and subscribes to the view model's Confirmed and Canceled events. Each editor's Validate handler
 * first writes its value into the view model, then checks characters, length or match and reports
 * a critical error. On confirm, every listed editor is revalidated: the first visible one that
 * fails gets focus, otherwise the owning window's DialogResult becomes true. Dispose unsubscribes
 * those events and disposes the view model.
 */
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using System.Windows;
using PelreLin.DranoVel.Plc.Function.Parameter;
using DXErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PasswordView : UserControl, IDisposable
    {
        /// <summary>
        /// The order of this list matters, because on confirm the first visible failing editor in
        /// this order is the one that receives focus.
        /// </summary>
        private readonly List<BaseEdit> _baseEditList;
        /// <summary>
        /// Serves as DataContext, supplies MinLength and MaxLength, and receives each value as its
        /// editor validates.
        /// </summary>
        private readonly PasswordViewModel _viewModel;

        // Window that owns the ShowChangePasswordView instance.
        private Window _parent;

        /// <summary>
        /// Mapped to localized text by GetErrorMessage; any value outside these three falls through
        /// to the generic invalid-input message.
        /// </summary>
        private enum ErrorType
        {
            ERROR_PASSWORD_LENGTH_NOT_IN_RANGE = 0,
            ERROR_PASSWORD_NOT_MATCH,
            ERROR_PASSWORD_INVALID_CHARACTER
        }

        /// <summary>
        /// Accepts only strings made entirely of ASCII letters, digits, space and the listed
        /// punctuation; because of the trailing *, an empty string also matches.
        /// </summary>
        private static readonly string _pattern = "^[a-zA-Z0-9~`!@#$%^&*()_+|\\-={}\\[\\]\" ':;<>\\?,.\\\\\\/]*$";
        private readonly Regex _regex = new Regex(_pattern);

        // This constructor will just ask for password.
        public PasswordView(string password) : this(PasswordRequest.Ask, password)
        {
        }

        /// <summary>
        /// In Change mode the password argument is not copied into the view model, so the current
        /// password has to be typed into the editor.
        /// </summary>
        public PasswordView(PasswordRequest passwordRequest, string password = null)
        {
            InitializeComponent();

            _baseEditList = new List<BaseEdit>()
            {
                 AskPasswordBoxEdit,
                 AskPasswordTextEdit,
                 PasswordBoxEdit,
                 PasswordTextEdit,
                 NewPasswordBoxEdit,
                 NewPasswordTextEdit,
                 ConfirmNewPasswordBoxEdit,
                 ConfirmNewPasswordTextEdit,
            };
            //
            // Create the ViewModel object.
            //
            _viewModel = new PasswordViewModel(passwordRequest);
            _viewModel.Confirmed += ViewModel_OnConfirmClick;
            _viewModel.Canceled += ViewModel_OnCancelClick;
            //
            // Set the password to the ViewModel. 
            //
            if (passwordRequest != PasswordRequest.Change)
            {
                _viewModel.Password = password;
            }

            // Window.GetWindow only finds the host once the control is in a visual tree, so the
            // owner is looked up on Loaded rather than here.
            Loaded += ShowChangePasswordView_Loaded;
            DataContext = _viewModel;
            // RefreshUI reads PasswordRequest through _viewModel, so it has to run after the view
            // model is created.
            RefreshUI();
        }

        public void Dispose()
        {
            DataContext = null;
            _viewModel.Confirmed -= ViewModel_OnConfirmClick;
            _viewModel.Canceled -= ViewModel_OnCancelClick;
            _viewModel.Dispose();
        }

        public PasswordRequest PasswordRequest => _viewModel.PasswordRequest;

        public string GetPassword()
        {
            return _viewModel.Password;
        }

        public string GetNewPassword()
        {
            return _viewModel.NewPassword;
        }

        //
        // Gets error message based on error type specified.
        //
        private string GetErrorMessage(ErrorType errorType)
        {
            //
            // Get the appropiate error message.
            //
            switch (errorType)
            {
                case ErrorType.ERROR_PASSWORD_LENGTH_NOT_IN_RANGE:
                    return UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_LENGTH_NOT_IN_RANGE");

                case ErrorType.ERROR_PASSWORD_NOT_MATCH:
                    return UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_NOT_MATCH");

                case ErrorType.ERROR_PASSWORD_INVALID_CHARACTER:
                    return UIFrameworkManager.LanguageManager.GetString("SEC_COMM_WrongPwdFormat");

                default:
                    return UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
            }
        }

        //
        // Checks the length of the password if within the limit.
        //
        private bool ValidatePasswordLength(string s)
        {
            if (s == null)
            {
                return false;
            }

            // Both bounds are inclusive: with MinLength 4 and MaxLength 8, lengths 4 to 8 pass,
            // while lengths 3 and 9 fail.
            return _viewModel.MinLength <= s.Length && s.Length <= _viewModel.MaxLength;
        }

        //
        // Validates the password with the provided regular expression.
        //
        private bool ValidatePasswordCharacter(string s)
        {
            // A null string fails here, whereas an empty string passes, because the pattern allows
            // zero characters.
            if (s == null)
            {
                return false;
            }
            return _regex.IsMatch(s);
        }

        private void RefreshUI()
        {
            // Only Change mode shows the change group; Ask and every other mode share the single
            // ask group.
            if (PasswordRequest == PasswordRequest.Change)
            {
                AskPasswordGroupBox.Visibility = Visibility.Collapsed;
                ChangePasswordGroupBox.Visibility = Visibility.Visible;
            }
            else
            {
                AskPasswordGroupBox.Visibility = Visibility.Visible;
                ChangePasswordGroupBox.Visibility = Visibility.Collapsed;
            }
        }

        // Called when contents of the attached window are totally loaded. 
        private void ShowChangePasswordView_Loaded(object sender, RoutedEventArgs e)
        {
            _parent = Window.GetWindow(this);
        }

        private void ViewModel_OnConfirmClick(object sender, EventArgs e)
        {
            BaseEdit focusedBaseEdit = null;
            foreach (BaseEdit baseEdit in _baseEditList)
            {
                // DoValidate comes first in the condition, so it runs on every editor, hidden ones
                // included; only a visible failure can be chosen, and only the first one found is
                // kept.
                if (!baseEdit.DoValidate()
                     && baseEdit.IsVisible
                     && focusedBaseEdit == null)
                    focusedBaseEdit = baseEdit;
            }


            if (focusedBaseEdit != null)
            {
                focusedBaseEdit.Focus();
                return;
            }

            // If the control was never loaded into a window, a confirm with all fields valid has
            // no visible effect.
            if (_parent != null)
            {
                _parent.DialogResult = true;
            }
        }

        private void ViewModel_OnCancelClick(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                _parent.DialogResult = false;
            }
        }

        /// <summary>
        /// Wraps the view-model writes in the Validate handlers below; a null editor, for example
        /// when the sender is not a BaseEdit, is ignored.
        /// </summary>
        private void SuspendValidation(BaseEdit baseEdit)
        {
            if (baseEdit != null)
            {
                baseEdit.CausesValidation = false;
            }
        }

        private void ResumeValidation(BaseEdit baseEdit)
        {
            if (baseEdit != null)
            {
                baseEdit.CausesValidation = true;
            }
        }

        /// <summary>
        /// Cancelling the change keeps the editor's previous text, so a typed or pasted character
        /// outside the pattern never appears; a null new value is let through.
        /// </summary>
        private void PasswordTextEdit_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            if (!ValidatePasswordCharacter(e.NewValue as string))
            {
                e.IsCancel = true;
                e.Handled = true;
            }
        }

        private void PasswordTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            void SetValue(string s)
            {
                var baseEdit = sender as BaseEdit;
                SuspendValidation(baseEdit);
                _viewModel.Password = s;
                ResumeValidation(baseEdit);
            }

            // A value that is not a string becomes null. SetValue runs before any check, so the
            // view model holds the value even when it is then flagged as invalid.
            var value = e.Value as string;
            SetValue(value);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Characters are checked before length, so a string that fails both checks reports
            // only the invalid-character message.
            if (!ValidatePasswordCharacter(value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_INVALID_CHARACTER), DXErrorType.Critical);
                return;
            }
            if (!ValidatePasswordLength(value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_LENGTH_NOT_IN_RANGE), DXErrorType.Critical);
            }
        }

        private void NewPasswordTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            void SetValue(string s)
            {
                var baseEdit = sender as BaseEdit;
                SuspendValidation(baseEdit);
                _viewModel.NewPassword = s;
                // An earlier mismatch error on the confirmation fields may no longer hold once the
                // new password changes, so both of those errors are cleared here.
                ConfirmNewPasswordBoxEdit.ClearError();
                ConfirmNewPasswordTextEdit.ClearError();
                ResumeValidation(baseEdit);
            }

            var value = e.Value as string;
            SetValue(value);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (!ValidatePasswordCharacter(value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_INVALID_CHARACTER), DXErrorType.Critical);
                return;
            }

            if (!ValidatePasswordLength(value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_LENGTH_NOT_IN_RANGE), DXErrorType.Critical);
            }
        }

        private void ConfirmPasswordTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            void SetValue(string s)
            {
                var baseEdit = sender as BaseEdit;
                SuspendValidation(baseEdit);
                _viewModel.ConfirmNewPassword = s;
                ResumeValidation(baseEdit);
            }

            var value = e.Value as string;
            SetValue(value);
            // Validation is skipped only when both fields are empty; with a new password of "abc"
            // and an empty confirmation, the empty value passes the pattern and then fails the
            // match check below.
            if (string.IsNullOrEmpty(NewPasswordBoxEdit.Password) && string.IsNullOrEmpty(value))
            {
                return;
            }

            // A non-string value has become null by this point and fails here, so it is reported
            // as an invalid character rather than as a mismatch.
            if (!ValidatePasswordCharacter(value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_INVALID_CHARACTER), DXErrorType.Critical);
                return;
            }

            // The comparison is against NewPasswordBoxEdit.Password and is ordinal and
            // case-sensitive, so "Abc" against "abc" fails; no length check is done, because the
            // new password field checks length itself.
            if (!string.Equals(NewPasswordBoxEdit.Password, value))
            {
                e.SetError(GetErrorMessage(ErrorType.ERROR_PASSWORD_NOT_MATCH), DXErrorType.Critical);
            }
        }
    }
}
