using System;
using System.Windows;
using Caliburn.Micro;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    /// <summary>
    /// Asks for a password of the given length range; OK closes the dialog only when the password
    /// passes ValidatePassword, and DialogResult tells the caller how it was closed.
    /// </summary>
    public class PasswordDialogViewModel : PropertyChangedBase
    {
        private string password = string.Empty;
        private string message = string.Empty;
        private readonly int minLength, maxLength;
        private PasswordViewModel passwordVM;

        public PasswordDialogViewModel(int minLength = 4, int maxLength = 16)
        {
            this.minLength = minLength;
            this.maxLength = maxLength;
        }

        /// <summary>
        /// The password entry with its length range, type and error text, made on first use (callers set them before
        /// showing); once made, the dialog's password and length range are the entry's.
        /// </summary>
        public PasswordViewModel PasswordVM
        {
            get { return passwordVM ?? (passwordVM = new PasswordViewModel(minLength, maxLength) { Password = password }); }
        }

        public int MinLength { get { return passwordVM?.PasswordMinLength ?? minLength; } }

        public int MaxLength { get { return passwordVM?.PasswordMaxLength ?? maxLength; } }

        public string Password
        {
            get { return passwordVM?.Password ?? password; }
            set
            {
                password = value ?? string.Empty;
                if (passwordVM != null)
                {
                    passwordVM.Password = password;
                }
                NotifyOfPropertyChange(() => Password);
            }
        }

        /// <summary>Why the last OK was refused.</summary>
        public string Message
        {
            // Before any refused OK, the error text the caller put on the entry (e.g. a wrong password on retry).
            get { return string.IsNullOrEmpty(message) && passwordVM != null ? passwordVM.ErrorMessage : message; }
            private set { message = value; NotifyOfPropertyChange(() => Message); }
        }

        /// <summary>Whether the dialog offers its additional choice (keep the password).</summary>
        public bool IsAdditionalFunctionVisible { get; set; }

        /// <summary>Whether the caller is to remember the password.</summary>
        public bool IsKeepPassword { get; set; }

        /// <summary>Decides whether the typed password is the right one.</summary>
        public Func<string, bool> ValidatePassword { get; set; }

        /// <summary>Closes the window that shows the dialog.</summary>
        public Action Closed { get; set; }

        public MessageBoxResult DialogResult { get; private set; } = MessageBoxResult.None;

        public void Ok()
        {
            if (Password.Length < MinLength || Password.Length > MaxLength)
            {
                Message = string.Format("{0} - {1}", MinLength, MaxLength);
                return;
            }
            if (ValidatePassword != null && !ValidatePassword(Password))
            {
                Message = "SEC_PasswordError";
                return;
            }
            DialogResult = MessageBoxResult.OK;
            Closed?.Invoke();
        }

        public void Cancel()
        {
            DialogResult = MessageBoxResult.Cancel;
            Closed?.Invoke();
        }
    }
}
