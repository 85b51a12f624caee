/*
 * Holds the entry fields of a password dialog and reports the user's choice through Confirmed or
 * Canceled. The PasswordRequest given at construction decides what confirming needs. For a change
 * request, ConfirmCommand is enabled only once NewPassword is non-empty, while other requests can
 * confirm at once. MinLength and MaxLength are set once, to 4 and 16, and exposed read-only for
 * the view to bind.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    class PasswordViewModel : NotifyPropertyChanged, IShowSettingViewModel,IDisposable
    {
        private string _password;
        private string _newPassword;
        private string _confirmNewPassword;

        private int _minLength;
        private int _maxLength;

        public event EventHandler Confirmed;
        public event EventHandler Canceled;

        public PasswordViewModel(PasswordRequest passwordRequest)
        {
            this.PasswordRequest = passwordRequest;

            this.MinLength = 4;
            this.MaxLength = 16;

            // CanConfirm is given to the factory as the command's enable check.
            this.ConfirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirm);
            this.CancelCommand = DelegateCommandFactory.Create(OnCancel);
        }

        public PasswordRequest PasswordRequest { get; }

        public string Password
        {
            get { return this._password; }
            set { this.Set(ref this._password, value); }
        }

        public string NewPassword
        {
            get { return this._newPassword; }
            set { this.Set(ref this._newPassword, value); }
        }

        public string ConfirmNewPassword
        {
            get { return this._confirmNewPassword; }
            set { this.Set(ref this._confirmNewPassword, value); }
        }

        public int MaxLength
        {
            get { return this._maxLength; }
            private set { this.Set(ref this._maxLength, value); }
        }

        public int MinLength
        {
            get { return this._minLength; }
            private set { this.Set(ref this._minLength, value); }
        }

        public ICommand ConfirmCommand { get; }
        public ICommand CancelCommand { get; }

        private bool CanConfirm()
        {
            // For example, a Change request with NewPassword null or "" returns false and disables
            // Confirm, while any other request returns true regardless of input.
            if (this.PasswordRequest == PasswordRequest.Change)
                return !string.IsNullOrEmpty(NewPassword);
            else
                return true;
        }

        private void OnConfirm()
        {
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancel()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clearing both events releases subscribers' handlers, so later commands raise nothing.
        /// </summary>
        public void Dispose()
        {
            Confirmed = null;
            Canceled = null;
        }
    }
}
