/*
 * Handles entry of a program ID password and its confirmation. SendPassword validates the pair and
 * passes an accepted entry to CheckPasswordHandler. The owner answers through SetLock and
 * UpdateConnectStatus, which set a status key and, in SetLock's case, the HasErrorStatus flag.
 * Check returns either translated error text or the name of CheckResult.Success. Status changes
 * reach StatusChanged listeners as translated text, and hover state goes out through OverHover.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;
using System;
using System.Security;
using PelreLin.DranoVel.Security.UI.Utility;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    /// <summary>
    /// Program ID entry with confirmation. StatusMessage stores a resource key and hands out its
    /// translation on every read, except for text that Check has already translated.
    /// </summary>
    public class ProgramIdViewModel : PropertyChangedBase, IDisposable
    {
        private readonly UIFramework.Globalization.ILanguageManager Lang = UIFrameworkManager.LanguageManager;

        private bool isConnected = false;
        private string password = string.Empty, passwordValidation = string.Empty;
        private string statusMessage = string.Empty;
        private bool statusIsText = false;
        private int passwordMaxLength = 16,
                    passwordMinLength = 4;
        private bool isSetting = false;

        private bool hasErrorStatus;

        public event Action<string> OverHover;
        /// <summary>
        /// A public field, called with the entered password only; no attempt limit is passed.
        /// </summary>
        public Action<string> CheckPasswordHandler;

        public ProgramIdViewModel(bool isConnected = false)
        {
            this.IsConnected = isConnected;
        }

        public void SendPassword()
        {
            // An ID that is already set is sent to the handler without confirmation or format and
            // length checks.
            if (IsSetting)
            {
                CheckPasswordHandler(Password);
                return;
            }

            if (Password.CompareTo(PasswordValidation) == 0)
            {
                string strResult = this.Check();
                if (strResult == CheckResult.Success.ToString())
                {
                    if (CheckPasswordHandler != null)
                    {
                        CheckPasswordHandler(Password);
                    }
                }
                else
                {
                    // Check already translated this text, so it is stored directly with
                    // statusIsText set. The setter would reset the flag and look the text up again
                    // as if it were a key.
                    statusMessage = strResult;
                    statusIsText = true;
                    NotifyOfPropertyChange(() => this.StatusMessage);
                    OnStatusChanged(StatusMessage);
                    HasErrorStatus = true;
                }
            }
            else
            {
                // A mismatched confirmation stores a key, which the getter translates on each
                // read.
                StatusMessage = "SEC_Verification_SofrwareIDPwd_Err";
                HasErrorStatus = true;
            }
        }

        public void UpdateConnectStatus(bool isConnected)
        {
            this.IsConnected = isConnected;
            // Only the message changes; HasErrorStatus keeps its current value.
            this.StatusMessage = isConnected ? "SEC_SoftwareIDPwd_Connect" : "SEC_SoftwareIDPwd_Disconnect";
        }

        /// <summary>
        /// The owner's answer after a check. IsSetting is written last, so isSetting true twice
        /// means the entry was rejected: ErrPwd with the error flag on. False then true means an ID
        /// was just set: IsSet with the flag off. False gives NotSet and clears the flag.
        /// </summary>
        public void SetLock(bool isSetting)
        {
            this.Password = string.Empty;
            this.PasswordValidation = string.Empty;
            if (isSetting)
            {
                if (this.IsSetting == isSetting)
                {
                    this.StatusMessage = "SEC_SoftwareIDPwd_ErrPwd";
                    this.HasErrorStatus = true;
                }
                else
                {
                    this.StatusMessage = "SEC_SoftwareIDPwd_IsSet";
                    this.HasErrorStatus = false;
                }
            }
            else
            {
                this.StatusMessage = "SEC_SoftwareIDPwd_NotSet";
                this.HasErrorStatus = false;
            }

            this.IsSetting = isSetting;
        }

        public void OnOverHover(bool isHover)
        {
            if (isHover)
            {
                if (OverHover != null)
                    OverHover(Lang.GetString("SEC_ProgramIdDescription"));
            }
            else if (OverHover != null)
            {
                OverHover(Lang.GetString("SEC_DefaultDescription"));
            }

        }

        /// <summary>
        /// Format is checked before length. With bounds 4 and 16, a 20-character entry that passes
        /// the format test gets the SEC_SoftwareIDPwd_EnterPwd template formatted with 4 and 16.
        /// </summary>
        private string Check()
        {
            if (Password.IsValidPasswordIdentifier() == false)
                return Lang.GetString("SEC_WrongSoftwareIDPwdFormat");

            int iLength = Password.Length;
            if (iLength < PasswordMinLength || iLength > PasswordMaxLength)
                return string.Format(Lang.GetString("SEC_SoftwareIDPwd_EnterPwd"), PasswordMinLength, PasswordMaxLength);

            return CheckResult.Success.ToString();
        }



        #region Properties


        /// <summary> 是否接聯線 </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                this.isConnected = value;
                NotifyOfPropertyChange(() => this.IsConnected);
            }
        }

        public string Password
        {
            get { return this.password; }
            set
            {
                this.password = value;

                NotifyOfPropertyChange(() => this.Password);
            }
        }

        public string PasswordValidation
        {
            get { return this.passwordValidation; }
            set
            {
                this.passwordValidation = value;

                NotifyOfPropertyChange(() => this.PasswordValidation);
            }
        }

        /// <summary> 欄位錯誤訊息 自STATUS屬性做轉換 </summary>
        public string StatusMessage
        {
            get
            {
                // Text stored by SendPassword is returned as is; otherwise the stored key is
                // translated on every read.
                return statusIsText ? statusMessage : Lang.GetString(statusMessage);
            }
            // This setter is public here, so outside code can set a key; any assignment clears
            // statusIsText.
            set
            {
                statusIsText = false;
                statusMessage = value;

                NotifyOfPropertyChange(() => this.StatusMessage);
                // Listeners receive the translated text, not the key.
                OnStatusChanged(StatusMessage);
            }
        }

        public bool IsSetting
        {
            get { return this.isSetting; }
            set
            {
                this.isSetting = value;
                NotifyOfPropertyChange(() => this.IsSetting);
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

        public int PasswordMinLength
        {
            get { return passwordMinLength; }
            set
            {
                this.passwordMinLength = value;
                NotifyOfPropertyChange(() => this.PasswordMinLength);
            }
        }

        /// <summary> 是否為錯誤狀況 </summary>
        public bool HasErrorStatus
        {
            get { return this.hasErrorStatus; }
            set
            {
                this.hasErrorStatus = value;
                NotifyOfPropertyChange(() => this.HasErrorStatus);
            }
        }
        #endregion Properties

        #region View to VM
        public event Action<string> StatusChanged;
        protected void OnOverHover(string msg)
        {
            if (OverHover != null)
                OverHover(msg);
        }
        protected void OnStatusChanged(string msg)
        {
            if (StatusChanged != null)
                StatusChanged(msg);
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Dispose(bool) only records the first call; Dispose() and the finalizer both route to it.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        ~ProgramIdViewModel()
        {
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
