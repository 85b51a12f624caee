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

        public PasswordDialogViewModel(int minLength = 4, int maxLength = 16)
        {
            MinLength = minLength;
            MaxLength = maxLength;
        }

        public int MinLength { get; }

        public int MaxLength { get; }

        public string Password
        {
            get { return password; }
            set { password = value ?? string.Empty; NotifyOfPropertyChange(() => Password); }
        }

        /// <summary>Why the last OK was refused.</summary>
        public string Message
        {
            get { return message; }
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
