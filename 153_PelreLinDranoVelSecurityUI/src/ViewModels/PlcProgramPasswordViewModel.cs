/*
 * Drives a program password panel. SendPassword validates the password and its confirmation, then
 * hands an accepted entry and the wrong-attempt limit to CheckPasswordHandler. The owner answers
 * through UpdateConnectStatus and through SetLock. SetLock clears the entries and sets the status
 * key, the error flag and the limit fields, and can turn IsEnable off. Check is shared by
 * SendPassword, IsValid and the IDataErrorInfo indexer; it returns either translated error text or
 * the name of CheckResult.Success, and callers compare against that name. Hover text goes out
 * through OverHover and status text through StatusChanged.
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
    /// Program password entry with confirmation, an optional limit on wrong attempts and
    /// IDataErrorInfo validation of Password. StatusMessage stores a resource key and translates it
    /// on read, except for text that Check has already translated.
    /// </summary>
    public class PlcProgramPasswordViewModel : PropertyChangedBase,IDisposable,System.ComponentModel.IDataErrorInfo
    {
        private readonly UIFramework.Globalization.ILanguageManager Lang = UIFrameworkManager.LanguageManager;

        private bool isConnected = false;
        private string password = string.Empty, passwordValidation = string.Empty;
        private string statusMessage = string.Empty;
        /// <summary>
        /// True while statusMessage holds finished text from Check rather than a key; only the
        /// StatusMessage setter resets it to false.
        /// </summary>
        private bool statusIsText = false;
        private int passwordMaxLength = 16,
                    passwordMinLength = 4;
        private bool isSetting = false;

        /// <summary>
        /// Receives the password and an attempt limit: LimitCount when a limit applies, otherwise
        /// 0, except in the IsSetting branch, which always sends LimitCount.
        /// </summary>
        public Action<string,int> CheckPasswordHandler;

        /// <summary>
        /// Last result of the indexer, exposed unchanged through Error.
        /// </summary>
        string error = string.Empty;

        public PlcProgramPasswordViewModel(bool isConnected = false,int pwdMaxLimitCount = 0)
        {
            this.IsConnected = isConnected;
            // Replaces the field initializer of 20, so an instance built with the default argument
            // has MaxLimitCount 0.
            MaxLimitCount = pwdMaxLimitCount;
        }

        #region Function
        public void SendPassword()
        {
            // With a password already set, the entry is sent unconfirmed and unchecked, together
            // with the current LimitCount.
            if (IsSetting)
            {
                CheckPasswordHandler(Password,LimitCount);
                return;
            }

            // The confirmation must match before format and length are checked; a mismatch reports
            // the verification key instead.
            if (Password.CompareTo(PasswordValidation) == 0)
            {
                string strResult = this.Check();
                if (strResult == CheckResult.Success.ToString())
                {
                    if (CheckPasswordHandler != null)
                    {
                        if (this.IsLimitCount)
                        {
                            CheckPasswordHandler(this.Password, this.LimitCount);
                        }
                        else
                        {
                            CheckPasswordHandler(Password,0);
                        }
                    }
                    
                }
                else
                {
                    // Check's result is already translated, so it is written to the field with
                    // statusIsText set. Going through the setter would clear the flag and
                    // translate the text a second time.
                    this.statusMessage = strResult;
                    this.statusIsText = true;
                    NotifyOfPropertyChange(() => this.StatusMessage);
                    OnStatusChanged(StatusMessage);
                    this.HasErrorStatus = true;
                }
            }
            else
            {
                this.StatusMessage = "SEC_Verification_SofrwarePwd_Err";
                this.HasErrorStatus = true;
            }
        }


        public void UpdateConnectStatus(bool isConnected)
        {
            this.IsConnected = isConnected;

            // HasErrorStatus is cleared below for both outcomes, including a disconnect.
            this.StatusMessage = isConnected ? "SEC_SoftwarePwd_Connect" : "SEC_SoftwarePwd_Disconnect"; 

            //connect success
            this.HasErrorStatus = false;
        }

        /// <summary>
        /// The owner's answer after a check. IsSetting is written after the branch, so the branch
        /// compares the new state with the previous one. True twice means a rejected entry: ErrPwd
        /// with the error flag on. False then true means a password was just set: IsSet with the
        /// flag off. In both cases hasLimit with limitCount 0 turns IsEnable off, and this class
        /// never sets it back to true.
        /// </summary>
        public void SetLock(bool isSetting = false, bool hasLimit = false, int limitCount = -1)
        {
            this.Password = string.Empty;
            this.PasswordValidation = string.Empty;
            if (isSetting)
            {
                if (this.IsSetting == isSetting)
                {
                    this.StatusMessage = "SEC_SoftwarePwd_ErrPwd";
                    this.HasErrorStatus = true;

                    if (hasLimit && limitCount == 0)
                    {
                        this.IsEnable = false;
                    }
                }
                else
                {
                    this.StatusMessage = "SEC_SoftwarePwd_IsSet";
                    this.HasErrorStatus = false;

                    if (hasLimit && limitCount == 0)
                    {
                        this.IsEnable = false;
                    }
                }
            }
            else
            {
                this.StatusMessage = "SEC_SoftwarePwd_NotSet";
                this.HasErrorStatus = false;
            }

            // The order matters: IsLimitCount's setter resets LimitCount to 3 or 0, so LimitCount
            // must be assigned after it. SetLock(true, true, 5) ends with LimitCount 5,
            // RemainingCount 5 and IsWarning true. SetLock() with its defaults ends with both
            // counts at 0.
            this.IsSetting = isSetting;
            this.IsLimitCount = hasLimit;
            this.LimitCount = hasLimit ? limitCount : 0;

            this.IsWarning = hasLimit;
            this.RemainingCount = hasLimit ? limitCount : 0;
        }

        /// <summary>
        /// Picks the description key or the default key and raises OverHover with the translated
        /// text; it does nothing when there are no listeners.
        /// </summary>
        public void OnOverHover(bool isHover)
        {
            if (isHover)
            {
                if (OverHover != null)
                    OverHover(Lang.GetString("SEC_PlcSwPwdDescription"));
            }
            else if (OverHover != null)
            {
                OverHover(Lang.GetString("SEC_DefaultDescription"));
            }

        }

        /// <summary>
        /// Format is tested before length, so an entry failing both reports the format message.
        /// Failures return translated text and success returns the enum name, so callers compare
        /// against CheckResult.Success.ToString().
        /// </summary>
        private string Check()
        {
            if (Password.IsValidPasswordIdentifier() == false)
                return UIFramework.UIFrameworkManager.LanguageManager.GetString("SEC_WrongSoftwarePwdFormat");

            int iLength = Password.Length;
            if (iLength < PasswordMinLength || iLength > PasswordMaxLength)
            {
                // With equal bounds the range template is cut down: every "~" and "{1}" is removed
                // and only PasswordMinLength is passed. With min = max = 8 the message names just
                // 8.
                if (PasswordMinLength == PasswordMaxLength)
                    return string.Format(Lang.GetString("SEC_SoftwarePwd_EnterPwd").Replace("~", "").Replace("{1}", ""), PasswordMinLength);
                return string.Format(Lang.GetString("SEC_SoftwarePwd_EnterPwd"), PasswordMinLength, PasswordMaxLength);
            }

            return CheckResult.Success.ToString();
        }
        #endregion Function


        #region Properties
        /// <summary> Get or Set the Value that PLC is whether connected or not connected (實際表現為 操作者 ID/PLC 可否 login </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                this.isConnected = value;
                NotifyOfPropertyChange(() => this.IsConnected);
            }
        }

        #region PlcProgram Password

        /// <summary> Get or Set the Value that SW password is whether SW password or not SW password </summary>
        public string Password
        {
            get { return this.password; }
            set
            {
                this.password = value;

                NotifyOfPropertyChange(() => this.Password);
            }
        }

        /// <summary> Get or Set the Value that SW PasswordValidation property </summary>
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
                // Text stored by SendPassword is returned as is; anything else is a key,
                // translated on every read.
                return statusIsText ? statusMessage : Lang.GetString(statusMessage);
            }
            protected set
            {
                this.statusIsText = false;
                this.statusMessage = value;
                NotifyOfPropertyChange(() => this.StatusMessage);
                // Listeners receive the translated text, not the key.
                OnStatusChanged(StatusMessage);
            }
        }

        /// <summary> Get or Set the Value that PLC SW password is whether set password or not set password </summary>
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

        /// <summary> 錯誤訊息 </summary>
        public string Error
        {
            get
            {
                return error;
            }
        }


        /// <summary> 是否通過驗證 </summary>
        public bool IsValid
        {
            get
            {
                // Recomputed from Check on every read, so it reflects the current Password.
                return Check() == CheckResult.Success.ToString();
            }
            set
            {
                // The assigned value is discarded; setting IsValid only raises a change
                // notification.
                NotifyOfPropertyChange(() => this.IsValid);
            }
        }

        /// <summary> 檢查欄位驗證功能 </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Only the Password column is validated. Success is mapped to an empty string, the
                // IDataErrorInfo convention for no error, and any other column also yields an
                // empty string.
                error = string.Empty;
                if (columnName == "Password")
                {
                    error = this.Check();
                    if (error == CheckResult.Success.ToString())
                        error = string.Empty;
                }
                // Raised here so that bindings on IsValid refresh whenever the Password column is
                // validated.
                NotifyOfPropertyChange(() => this.IsValid);
                return error;
            }
        }

        private bool hasErrorStatus;
        /// <summary> 是否為錯誤狀況 </summary>
        public bool HasErrorStatus
        {
            get { return hasErrorStatus; }
            set
            {
                hasErrorStatus = value;
                NotifyOfPropertyChange(() => this.HasErrorStatus);
            }
        }

        private bool isCountWarming;
        /// <summary> 是否已靠近限制次數了 </summary>
        public bool IsCountWarming
        {
            get { return isCountWarming; }
            set
            {
                isCountWarming = value;
                NotifyOfPropertyChange(() => this.IsCountWarming);
            }
        }

        private bool _isLimitCount;
        /// <summary> Gets or sets a value that Whether there is a limit on the number of wrong lockouts </summary>
        public bool IsLimitCount
        {
            get { return this._isLimitCount; }
            set
            {
                this._isLimitCount = value; 
                if (this._isLimitCount == true)
                {
                    // Turning the flag on also resets LimitCount to 3, and turning it off resets
                    // it to 0, discarding any earlier count.
                    this.LimitCount = 3;
                }
                else
                {
                    this.LimitCount = 0;
                }
                this.NotifyOfPropertyChange(() => this.IsLimitCount);
            }
        }

        private int _limitCount;
        /// <summary> Auto lock while user input wrong password at setting count </summary>
        public int LimitCount
        {
            get { return this._limitCount; }
            set
            {
                this._limitCount = value;
                this.NotifyOfPropertyChange(() => this.LimitCount);
            }
        }

        private int _remainingCount;
        /// <summary> 便是使用者密碼鍵入錯誤，剩餘次數。 </summary> 
        public int RemainingCount
        {
            get { return this._remainingCount; }
            set
            {
                this._remainingCount = value;
                NotifyOfPropertyChange(() => this.RemainingCount);
            }
        }

        private int _maxLimitCount = 20;
        /// <summary> 允許此密碼使用者鍵入錯誤密碼的"最大值" </summary>
        public int MaxLimitCount
        {
            get { return this._maxLimitCount; }
            set
            {
                this._maxLimitCount = value;
                NotifyOfPropertyChange(() => this.MaxLimitCount);
            }
        }

        private bool _isWarning;
        /// <summary> 是否快接近警告，執行快鎖住作業，將鎖住 </summary>
        public bool IsWarning
        {
            get { return this._isWarning; }
            set
            {
                this._isWarning = value;

                NotifyOfPropertyChange(() => this.IsWarning);
            }
        }

        private bool _isEnable = true;
        /// <summary> 是否出現可以使用控制項 </summary>
        public bool IsEnable
        {
            get { return this._isEnable; }
            set
            {
                this._isEnable = value;
                NotifyOfPropertyChange(() => this.IsEnable);
            }
        }


        #endregion

        #endregion Custom Property

        #region View to VM
        /// <summary>
        /// Raised by the public OnOverHover(bool) as well as the protected string overload.
        /// </summary>
        public event Action<string> OverHover;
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

        ~PlcProgramPasswordViewModel()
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
