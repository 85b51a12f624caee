/*
 * Edits an account and password pair held in two consecutive PLC parameters and reports the result
 * through Confirmed or Canceled. The constructor loads both buffer texts and sets IsPasswordMD5
 * for a 32-character password. It also arms a one-time flag so that the first change of account
 * clears the loaded password. CanOkExecute validates both texts each time it is queried and sets
 * the error flags the view shows, and OnOK copies the texts back into the parameter buffers once
 * that check passes. The commands are created on first access and then reused.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    class CustomPasswordSettingViewModel : ViewModelBase, IShowSettingViewModel
    {
        public event EventHandler Confirmed;
        public event EventHandler Canceled;
        /// <summary>
        /// Parameter at idx.
        /// </summary>
        private IParameterItem accountParam;
        /// <summary>
        /// Parameter at idx + 1; it stays null when idx is the last parameter, and then only the
        /// account is saved.
        /// </summary>
        private IParameterItem passwordParam;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _showPasswordCommand;
        private ICommand _clearPasswordCommand;
        /// <summary>
        /// True when the dialog opened with an account or a password; the first AccountText change
        /// then clears the password.
        /// </summary>
        private bool needClearPw1st;

        #region Properties
        public bool IsShowPassword
        {
            get
            {
                return this.GetProperty<bool>(() => this.IsShowPassword);
            }
            set
            {
                this.SetProperty<bool>(() => this.IsShowPassword, value);
            }
        }

        /// <summary>
        /// Set by CanOkExecute when exactly one of account and password is empty.
        /// </summary>
        public bool ShowBothSetError
        {
            get
            {
                return this.GetProperty<bool>(() => this.ShowBothSetError);
            }
            set
            {
                this.SetProperty<bool>(() => this.ShowBothSetError, value);
            }
        }

        public bool ShowAccountError
        {
            get
            {
                return this.GetProperty<bool>(() => this.ShowAccountError);
            }
            set
            {
                this.SetProperty<bool>(() => this.ShowAccountError, value);
            }
        }

        public bool ShowPasswordError
        {
            get
            {
                return this.GetProperty<bool>(() => this.ShowPasswordError);
            }
            set
            {
                this.SetProperty<bool>(() => this.ShowPasswordError, value);
            }
        }

        /// <summary>
        /// While true, the password may be up to 32 characters instead of 20, and
        /// ShowPasswordCommand is disabled.
        /// </summary>
        public bool IsPasswordMD5
        {
            get
            {
                return this.GetProperty<bool>(() => this.IsPasswordMD5);
            }
            set
            {
                this.SetProperty<bool>(() => this.IsPasswordMD5, value);
            }
        }

        public string PasswordText
        {
            get
            {
                return this.GetProperty<string>(() => this.PasswordText);
            }
            set
            {
                this.SetProperty<string>(() => this.PasswordText, value);
            }
        }
        public string AccountText
        {
            get
            {
                return this.GetProperty<string>(() => this.AccountText);
            }
            set
            {
                #region 清除密码信息
                // Example: open with account "admin" and a stored password, then type a different
                // account; the password and the MD5 flag are emptied, and later account edits keep
                // the new password.
                if (this.AccountText != value) // UAC帐户更换时,清除原来的密码信息
                {
                    if (this.needClearPw1st == true)
                    {
                        this.PasswordText = string.Empty;
                        this.IsPasswordMD5 = false;
                    }
                }
                // Any assignment disarms the flag, even one with an unchanged value. The
                // constructor's own assignment runs before the flag is armed, so it clears
                // nothing.
                needClearPw1st = false;
                #endregion

                this.SetProperty<string>(() => this.AccountText, value);
            }
        }

        public string AccountDescription
        {
            get
            {
                if (accountParam != null)
                {
                    return accountParam.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string PasswordDescription
        {
            get
            {
                if (passwordParam != null)
                {
                    return passwordParam.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region Commands

        public ICommand OKCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(OnOK, CanOkExecute));
            }
        }

        private bool CanOkExecute()
        {
            #region 校验账号密码是否都设置
            
            // Runs whenever the command's executability is queried and, as a side effect, updates
            // the three error flags the view binds to.
            bool ans = true;
            // XOR is true only when exactly one side is empty, while both empty or both filled
            // pass. Example: account "admin" with an empty password sets ShowBothSetError and
            // disables OK.
            if (string.IsNullOrEmpty(this.PasswordText) ^ string.IsNullOrEmpty(this.AccountText) )
            {
                this.ShowBothSetError = true;
                ans = false;
            }
            else
            {
                this.ShowBothSetError = false;
            }
            #endregion
            #region 校验密码
            int max_account_length = 32;
            // 32 is the length that marks a stored password as MD5; a plain password is limited to
            // 20 characters.
            int max_password_length = this.IsPasswordMD5 ? 32 : 20;
            string secpassword_error;
            // An empty password is not reported here, because CheckTextInValid accepts empty input
            // and emptiness is left to the pair check above.
            var hasErrorpassword = CheckTextInValid(this.PasswordText, max_password_length, this.passwordParam, out secpassword_error);
            if (hasErrorpassword)
            {
                this.ShowPasswordError = true;
                ans = false;
            }
            else
            {
                this.ShowPasswordError = false;
            }

            string account_error;
            var hasErroraccount = CheckTextInValid(this.AccountText, max_account_length, this.accountParam, out account_error);
            if (hasErroraccount)
            {
                this.ShowAccountError = true;
                ans = false;
            }
            else
            {
                this.ShowAccountError = false;
            }
            #endregion
            return ans;
        }

        private void OnOK()
        {
            // The null checks let the dialog save only the account when no password parameter
            // follows it.
            if (this.accountParam != null)
            {
                this.accountParam.BufferValueText = this.AccountText;
            }
            if (this.passwordParam != null)
            {
                this.passwordParam.BufferValueText = this.PasswordText;
            }
            // Copying the handler to a local first keeps a concurrent unsubscribe from causing a
            // null call.
            EventHandler confirmed = this.Confirmed;
            confirmed?.Invoke(this, EventArgs.Empty);
        }

        public ICommand CancelCommand
        {
            get
            {
                // Cancel can always execute.
                return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        private void OnCancel()
        {
            EventHandler canceled = this.Canceled;
            canceled?.Invoke(this, EventArgs.Empty);
        }

        public ICommand ShowPasswordCommand
        {
            get
            {
                return _showPasswordCommand ?? (_showPasswordCommand = DelegateCommandFactory.Create(OnShowPassword, CanShowPasswordExecute));
            }
        }

        private bool CanShowPasswordExecute()
        {
            //如果密码时MD5格式,隐藏键不可点击.
            if (IsPasswordMD5 == true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private void OnShowPassword()
        {
            // Only flips visibility; CanShowPasswordExecute blocks this while IsPasswordMD5 is
            // true.
            IsShowPassword = !IsShowPassword;
        }

        public ICommand ClearPasswordCommand
        {
            get
            {
                return _clearPasswordCommand ?? (_clearPasswordCommand = DelegateCommandFactory.Create(OnClearPassword, true));
            }
        }

        private void OnClearPassword()
        {
            // Runs through the application dispatcher so the bound properties change on the UI
            // thread. Clearing IsPasswordMD5 also re-enables ShowPasswordCommand and restores the
            // 20-character limit.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.IsPasswordMD5 = false;
                this.PasswordText = string.Empty;
            });
        }

        #endregion Commands

        public CustomPasswordSettingViewModel(string id, int idx, PlcParameterGroup parmeterGroup)
        {
            accountParam = parmeterGroup.Parameters[idx];
            this.AccountText = accountParam.BufferValueText;
            // The password is taken from the next slot only if one exists, so an account at the
            // last index has no password parameter.
            if (parmeterGroup.Parameters.Length > idx + 1)
            {
                passwordParam = parmeterGroup.Parameters[idx + 1];
                this.PasswordText = passwordParam.BufferValueText;
                //MD5格式的密码长度是32
                if(this.PasswordText.Length == 32)
                {
                    // A 32-character stored password is flagged as MD5, which raises its limit to
                    // 32 and disables the show-password toggle.
                    this.IsPasswordMD5 = true;
                }
            }
            #region 是否需要清除密码
            // Only a pair that is completely empty leaves the flag off, so credentials typed into
            // an empty dialog are never cleared by an account change.
            if (string.IsNullOrEmpty(this.AccountText) && string.IsNullOrEmpty(this.PasswordText))
            {
                needClearPw1st = false;
            }
            else
            {
                needClearPw1st = true;
            }
            #endregion
        }

        /// <summary>
        /// Accepts one or more characters, each of which must come from the bracketed class of
        /// letters, digits, space and punctuation; any other character fails validation.
        /// </summary>
        private string pattern = @"^[a-zA-Z0-9~`!@#$%^&*()-_=+{}[\]|\\/:;'<>,.? ]+$";
        /// <summary>
        /// Returns true when the text is invalid. result receives the range message from
        /// ValidateService, which the callers here do not use.
        /// </summary>
        private bool CheckTextInValid(string input, int maxLength, IParameterItem parameterItem, out string result)
        {
            // Empty input counts as valid here, so an unset account or password is judged only by
            // the pair check.
            if (string.IsNullOrEmpty(input))
            {
                result = string.Empty;
                return false;
            }

            var length = Convert.ToDouble(input.Length);
            var min = Convert.ToDouble(parameterItem?.MinimumText);
            // The length is checked as a number against the parameter's minimum and maxLength; a
            // non-empty result is treated as an error below.
            result = ValidateService.CheckValueRange(length, maxLength, min);

            var ans = System.Text.RegularExpressions.Regex.IsMatch(input, pattern);
            // Valid only when the range check returned no message and the pattern matched.
            // Example: a 25-character plain password exceeds 20 and is invalid.
            return !(string.IsNullOrEmpty(result) && ans);
        }

        /// <summary>
        /// Holds nothing to release, and event subscribers are left in place.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
