/*
 * Holds a password entry and its confirmation for binding, and checks them when asked. Each edit
 * raises change notifications and calls FlagPropChangedAction, so an owner can react to every
 * keystroke. PasswordType decides, through SetStatus, whether IsHide is set. It also decides
 * whether CheckPassword and ConfirmPassword require the confirmation to match. CheckPassword
 * stores its result in ErrorMessage and also returns it; null means the entry passed or the field
 * is disabled. Turning IsPasswordEnabled off empties both entries and the message.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security;
using System;
using System.Text;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class PasswordViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Captured once per instance; every message below is a resource key looked up through it.
        /// </summary>
        private readonly UIFramework.Globalization.ILanguageManager Lang = UIFrameworkManager.LanguageManager;
        private string password = string.Empty,
                       passwordValidation = string.Empty;
        private EPasswordType passwordType = EPasswordType.Password;
        private int passwordMaxLength = 16,
                    passwordMinLength = 4;
        private bool isHide = true,
                     isCheck = false,
                     isErrorMessage = true;
        private string errorMessage = string.Empty;
        private bool isPasswordEnabled = true;

        public PasswordViewModel(int passwordMinLength = 4, int passwordMaxLength = 16)
        {
            this.PasswordMinLength = passwordMinLength;
            this.PasswordMaxLength = passwordMaxLength;
        }

        public string Password
        {
            get { return this.password; }
            set
            {
                // Null is stored as empty, so Password.Length and CompareTo in the checks never
                // meet a null Password.
                this.password = value ?? string.Empty;

                NotifyOfPropertyChange(() => this.Password);
                // Always passes true, whatever the new text is, so the owner learns only that an
                // edit happened.
                FlagPropChangedAction?.Invoke(true);
            }
        }

        public string PasswordValidation
        {
            get { return this.passwordValidation; }
            set
            {
                this.passwordValidation = value;

                NotifyOfPropertyChange(() => this.PasswordValidation);
                FlagPropChangedAction?.Invoke(true);
            }
        }

        public EPasswordType PasswordType
        {
            get { return this.passwordType; }
            set
            {
                this.passwordType = value;

                NotifyOfPropertyChange(() => this.PasswordType);
                // Keeps IsHide in step with the type on every assignment, even when the value is
                // unchanged.
                this.SetStatus();
            }
        }

        public bool IsHide
        {
            get { return isHide; }
            set
            {
                isHide = value;
                NotifyOfPropertyChange(() => this.IsHide);
            }

        }

        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                this.isCheck = value;
                NotifyOfPropertyChange(() => this.IsCheck);
            }
        }

        public int PasswordMinLength
        {
            get { return passwordMinLength; }
            set
            {
                this.passwordMinLength = value;
                NotifyOfPropertyChange(() => this.PasswordMinLength);
            }
        }

        public int PasswordMaxLength
        {
            get { return passwordMaxLength; }
            set
            {
                this.passwordMaxLength = value;
                NotifyOfPropertyChange(() => this.PasswordMaxLength);
            }
        }

        public bool IsErrorMessage
        {
            get { return isErrorMessage; }
            set
            {
                this.isErrorMessage = value;

                NotifyOfPropertyChange(() => this.IsErrorMessage);
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;

                NotifyOfPropertyChange(() => this.ErrorMessage);
            }
        }

        public bool IsPasswordEnabled
        {
            get { return this.isPasswordEnabled; }
            set
            {
                this.isPasswordEnabled = value;

                // Clearing goes through the public setters, so each cleared entry also raises its
                // own notification and FlagPropChangedAction.
                if (!this.IsPasswordEnabled)
                {
                    this.Password = string.Empty;
                    this.PasswordValidation = string.Empty;
                    this.ErrorMessage = string.Empty;
                }

                NotifyOfPropertyChange(() => this.IsPasswordEnabled);
            }
        }

        /// <summary> 通知 是否已填寫完成 事件 </summary>
        public Action<bool> FlagPropChangedAction { get; set; }
        public void Clear()
        {
            this.Password = string.Empty;
            this.PasswordValidation = string.Empty;
        }
        public bool ConfirmPassword()
        {
            // Only the Password type needs a confirmation; any other type counts as confirmed.
            if (PasswordType != EPasswordType.Password)
                return true;

            // string.CompareTo is culture-sensitive, and a null PasswordValidation compares as
            // greater, so it counts as a mismatch.
            return (Password.CompareTo(PasswordValidation) == 0) ? true : false;
        }
        public string CheckPassword()
        {
            // Cleared first so that a message from an earlier check never survives a passing one.
            this.ErrorMessage = string.Empty;

            // A disabled field empties Password and reports success (null) without running any
            // check.
            if (!IsPasswordEnabled)
            {
                this.Password = string.Empty;
                return null;
            }

            if (PasswordType == EPasswordType.Password)
            {
                // The checks run in a fixed order and stop at the first failure: length, then
                // match, then format. With bounds 4 and 16, "abc" against "abd" reports the length
                // message, not the mismatch. The length message is the SEC_EnterPwd template
                // formatted with the minimum and maximum as arguments 0 and 1.
                if (password.Length > passwordMaxLength || password.Length < PasswordMinLength)
                {
                    this.ErrorMessage = string.Format(Lang.GetString("SEC_EnterPwd"), PasswordMinLength, PasswordMaxLength);
                    return this.ErrorMessage;
                }
                else if (password.CompareTo(passwordValidation) != 0)
                {
                    this.ErrorMessage = Lang.GetString("SEC_Verification_Pwd_Err");
                    return this.ErrorMessage;
                }
                else if (!password.IsValidPasswordIdentifier())
                {
                    this.ErrorMessage = Lang.GetString("SEC_COMM_WrongPwdFormat");
                    return this.ErrorMessage;
                }
            }
            else
            {
                // Other password types skip the confirmation match but keep the length and format
                // checks in the same order.
                if (password.Length > passwordMaxLength || password.Length < PasswordMinLength)
                {
                    this.ErrorMessage = string.Format(Lang.GetString("SEC_EnterPwd"), PasswordMinLength, PasswordMaxLength);
                    return this.ErrorMessage;
                }
                else if (!password.IsValidPasswordIdentifier())
                {
                    this.ErrorMessage = Lang.GetString("SEC_COMM_WrongPwdFormat");
                    return this.ErrorMessage;
                }
            }

            return null;
        }
        /// <summary>
        /// IsHide is true only for EPasswordType.Password and false for every other type.
        /// </summary>
        private void SetStatus()
        {
            if (passwordType == EPasswordType.Password)
            {
                IsHide = true;
            }
            else
            {
                IsHide = false;
            }
        }

    }
}
