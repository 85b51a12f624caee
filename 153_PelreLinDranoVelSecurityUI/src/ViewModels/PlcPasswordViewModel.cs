/*
 * Holds the state of one PLC password box: the entered password and its confirmation, a
 * set/not-set flag, an optional attempt limit, and a status message stored as a language key.
 * SendPassword checks the length and, when no password is set yet, that both entries match, then
 * passes the password and a limit to the externally assigned CheckPasswordHandler. The owner later
 * reports the outcome through SetData, which clears the entries and rewrites the status, limit and
 * warning state. Assigning Success or StatusMessage also raises the Status or StatusChanged event,
 * and the mouse commands raise OverHover with a translated description for the parent tab.
 */
using System;
using System.Text;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;
using PelreLin.DranoVel.Threading;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class PlcPasswordViewModel : PropertyChangedBase, IDisposable
    {
        #region Property 
        /// <summary>
        /// 参照uifrawmak框架
        /// </summary>
        readonly ILanguageManager Lang = UIFrameworkManager.LanguageManager;

        /// <summary>
        /// A _limitCount of -1 means no attempt limit. The IsLimitCount setter and SetData keep
        /// this field in step with _isLimitCount.
        /// </summary>
        private bool _isLimitCount;
        private int _limitCount = -1;
        /// <summary>
        /// The constructor always overwrites this with pwdMaxLimitCount, which is 0 by default.
        /// </summary>
        private int _maxLimitCount = 20;
        private string _password = string.Empty;
        private string _passwordValidation = string.Empty;
        private string _statusMessage = string.Empty;
        private bool _isChecked;
        private bool _success;
        private bool _isEnable = true;
        private bool _isConnected;
        private bool _isSetting;
        private bool _isWarning;
        private int _remainingCount;
        /// <summary>
        /// These two bounds are exposed for binding and are changed from outside by
        /// PasswordSecurityViewModel's range methods.
        /// </summary>
        private int passwordMaxLength = 16;
        private int passwordMinLength = 4;
        private int countMaxValue;
        private int countMinValue;

        /// <summary>
        /// Turning the limit on resets LimitCount to a default of 3, and turning it off sets -1. A
        /// caller that wants a different limit must therefore assign LimitCount after this
        /// property, as SetData does.
        /// </summary>
        public bool IsLimitCount
        {
            get { return _isLimitCount; }
            set
            {
                _isLimitCount = value;
                if (_isLimitCount)
                {
                    LimitCount = 3;
                }
                else
                {
                    LimitCount = -1;
                }
                NotifyOfPropertyChange(() => (IsLimitCount));
            }
        }
        public int LimitCount
        {
            get { return _limitCount; }
            set
            {
                _limitCount = value;
                NotifyOfPropertyChange(() => (LimitCount));
            }
        }
        public int RemainingCount
        {
            get { return _remainingCount; }
            set
            {
                _remainingCount = value;
                NotifyOfPropertyChange(() => (RemainingCount));
            }
        }
        public int MaxLimitCount
        {
            get { return _maxLimitCount; }
            set
            {
                _maxLimitCount = value;
                NotifyOfPropertyChange(() => (MaxLimitCount));
            }
        }
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                NotifyOfPropertyChange(() => (IsEnable));
            }
        }
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                NotifyOfPropertyChange(() => (IsConnected));
            }
        }
        public int PasswordMaxLength
        {
            get { return passwordMaxLength; }
            set
            {
                passwordMaxLength = value;
                NotifyOfPropertyChange(() => (PasswordMaxLength));
            }
        }
        public int PasswordMinLength
        {
            get { return passwordMinLength; }
            set
            {
                passwordMinLength = value;
                NotifyOfPropertyChange(() => (PasswordMinLength));
            }
        }
        #endregion
        #region property
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyOfPropertyChange(() => (Password));
            }
        }
        public string PasswordValidation
        {
            get { return _passwordValidation; }
            set
            {
                _passwordValidation = value;
                NotifyOfPropertyChange(() => (PasswordValidation));
            }
        }
        /// <summary>
        /// The setter has no equality check, so each assignment raises Status with the new value.
        /// </summary>
        public bool Success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
                NotifyOfPropertyChange(() => (Success));
                OnStatusChanged(Success);
            }
        }
        /// <summary>
        /// The backing field holds a language key, and the getter translates it on every read.
        /// Raising a change notification for StatusMessage is therefore enough to show the text in
        /// a newly chosen language. The setter passes the translated text, not the key, to
        /// StatusChanged.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(_statusMessage);
            }

            protected set
            {
                _statusMessage = value;
                NotifyOfPropertyChange(() => (StatusMessage));
                OnStatusChanged(StatusMessage);
            }
        }

        public bool IsSetting
        {
            get { return _isSetting; }
            set
            {
                _isSetting = value;
                NotifyOfPropertyChange(() => (IsSetting));
            }
        }

        public bool IsWarning
        {
            get { return _isWarning; }
            set
            {
                _isWarning = value;
                NotifyOfPropertyChange(() => (IsWarning));
            }
        }

        public int CountMaxValue
        {
            get { return countMaxValue; }
            set
            {
                countMaxValue = value;
                NotifyOfPropertyChange(() => (CountMaxValue));
            }
        }
        public int CountMinValue
        {
            get { return countMinValue; }
            set
            {
                countMinValue = value;
                NotifyOfPropertyChange(() => (CountMinValue));
            }
        }
        #endregion

        public event Action<string> OverHover;
        public event Action<string> StatusChanged;
        public event Action<bool> Status;

        protected void OnOverHover(string msg)
        {
            OverHover?.Invoke(msg);
        }
        protected void OnStatusChanged(string msg)
        {
            StatusChanged?.Invoke(msg);
        }
        protected void OnStatusChanged(bool success)
        {
            Status?.Invoke(success);
        }


        /// <summary>
        /// Assigned by the owner; it receives the password and an attempt limit, where -1 means no
        /// limit.
        /// </summary>
        public Action<string, int> CheckPasswordHandler;

        /// <summary>
        /// With default arguments the box starts disconnected and MaxLimitCount ends at 0.
        /// </summary>
        public PlcPasswordViewModel(bool isConnected = false, int pwdMaxLimitCount = 0)
        {
            this.IsConnected = isConnected;
            CountMinValue = 4; //新密码输入框输入限制最小值
            CountMaxValue = 16; //新密码输入框输入限制最大值
            MaxLimitCount = pwdMaxLimitCount; //限制密码输入记录数
        }

        /// <summary>
        /// Length is checked first: "abc" (3 characters) or a 17-character entry sets
        /// SEC_WrongPwdFormat and Success false without calling the handler.
        /// </summary>
        public void SendPassword()
        {
            if (this.Password.Length < 4 || this.Password.Length > 16)
            {
                StatusMessage = "SEC_WrongPwdFormat";
                Success = false; return;
            }

            // When a password is already set, the entry is handed over without comparing it to
            // PasswordValidation, and always with limit -1.
            if (IsSetting)
            {
                CheckPasswordHandler(this.Password, -1);
            }
            else
            {
                // CompareTo returning 0 means both entries are equal. If they match but no handler
                // is assigned, nothing happens and the status is not changed.
                if (this.Password.CompareTo(this.PasswordValidation) == 0)
                {
                    if (CheckPasswordHandler != null)
                    {
                        if (IsLimitCount)
                        {
                            CheckPasswordHandler(this.Password, LimitCount);
                        }
                        else
                        {
                            CheckPasswordHandler(this.Password, -1);
                        }
                    }
                }
                else
                {
                    StatusMessage = "SEC_VerificationPwdErr";
                    Success = false;
                }
            }
        }
        /// <summary>
        /// Only a disconnect writes a status; reconnecting leaves the previous message in place.
        /// </summary>
        public void UpdateConnectStatus(bool isConnected)
        {
            IsConnected = isConnected;
            if (!isConnected)
                StatusMessage = "SEC_Disconnect";
        }
        /// <summary>
        /// Clears both entries and picks a status from the previous and new setting state.
        /// isSetting false gives SEC_NotSet with no limit. Going from not set to set gives
        /// SEC_IsSet with Success true. Staying set gives SEC_IsSet on a refresh, and otherwise
        /// SEC_ErrPwd with Success false. A limitCount of 0 or more turns on the warning with
        /// RemainingCount equal to it.
        /// </summary>
        public void SetData(bool isSetting, int limitCount = -1, bool isRefresh = false)
        {
            InvokeHelper.Invoke((obj) =>
            {
                Password = string.Empty;
                PasswordValidation = string.Empty;
                // Any value below -1 is treated as no limit; for example, -5 becomes -1.
                if (limitCount < -1)
                    limitCount = -1;
                if (isSetting)
                {
                    // IsSetting still holds the previous state here, because it is assigned only
                    // at the end of the delegate.
                    if (IsSetting == isSetting)
                    {
                        if (!isRefresh)
                        {
                            StatusMessage = "SEC_ErrPwd"; Success = false;
                        }
                        else
                        {
                            StatusMessage = "SEC_IsSet";
                        }
                        // A count of 0 disables the box, and this method never sets IsEnable back
                        // to true.
                        if (limitCount == 0)
                        {
                            IsEnable = false;
                        }
                        // IsLimitCount is set first because its setter resets LimitCount to 3, and
                        // the next line then applies the real count. For example, limitCount 2
                        // leaves LimitCount at 2 and RemainingCount at 2.
                        if (limitCount >= 0)
                        {
                            IsLimitCount = true;
                            LimitCount = limitCount;
                            IsWarning = true;
                            RemainingCount = limitCount;
                        }
                        else
                        {
                            IsLimitCount = false;
                            LimitCount = -1;
                            IsWarning = false;
                            RemainingCount = 0;
                        }
                    }
                    //修改后的需要显示 Password is set
                    else
                    {
                        StatusMessage = "SEC_IsSet"; Success = true;
                        if (limitCount == 0)
                        {
                            IsEnable = false;
                        }
                        if (limitCount >= 0)
                        {
                            IsLimitCount = true;
                            LimitCount = limitCount;
                            IsWarning = true;
                            RemainingCount = limitCount;
                        }
                        else
                        {
                            IsLimitCount = false;
                            LimitCount = -1;
                            IsWarning = false;
                            RemainingCount = 0;
                        }

                    }

                }
                else
                {
                    StatusMessage = "SEC_NotSet"; Success = true;
                    IsLimitCount = false;
                    LimitCount = -1;
                    IsWarning = false;
                    RemainingCount = 0;
                }
                // Assigned last so that the comparisons above saw the earlier state.
                this.IsSetting = isSetting;
            }, null, false);
        }

        #region Command Event

        private ICommand _mouseEnterCommand;
        public ICommand MouseEnterCommand
        {
            get
            {
                if (_mouseEnterCommand == null)
                    _mouseEnterCommand = DelegateCommandFactory.Create(ShowDescription);

                return _mouseEnterCommand;
            }
        }
        /// <summary>
        /// OverHover carries the translated text to the parent tab, which copies it into its
        /// Description.
        /// </summary>
        public void ShowDescription()
        {
            OnOverHover(Lang.GetString("SEC_PlcPwdDescription"));
        }

        private ICommand _mouseLeaveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (_mouseLeaveCommand == null)
                    _mouseLeaveCommand = DelegateCommandFactory.Create(CancelDescription);

                return _mouseLeaveCommand;
            }
        }
        /// <summary>
        /// Sends the default description when the pointer leaves, replacing the box-specific text.
        /// </summary>
        public void CancelDescription()
        {
            OnOverHover(Lang.GetString("SEC_DefaultDescription"));
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Only marks the instance as disposed; no events or resources are released here.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        ~PlcPasswordViewModel()
        {
            Dispose(false);
        }
        #endregion
        public void Dispose()
        {
            Dispose(true);
        }
    }

}
