/*
 * Collects an ID password and its confirmation, checks them, and passes an accepted entry to
 * CheckPasswordHandler for the owner to act on. The owner reports back through SetData, which
 * clears the entries and picks a status key. That key depends on whether an ID is set and whether
 * the call is a refresh. UpdateConnectStatus is the owner's other channel. StatusMessage stores a
 * resource key and translates it on read; each change raises StatusChanged with the translated
 * text, and each change of Success raises Status. The mouse commands raise OverHover with a
 * description or with the default text.
 */
using System;
using System.Text;
using PelreLin.DranoVel.Core;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Threading;
using System.Security;
using PelreLin.DranoVel.Security.UI.Utility;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class PlcIdViewModel : PropertyChangedBase, IDisposable
    {
        private readonly UIFramework.Globalization.ILanguageManager Lang = UIFrameworkManager.LanguageManager;

        private bool _isConnected = false;
        private string _password = string.Empty, _passwordValidation = string.Empty;
        private string _statusMessage = string.Empty;
        private int passwordMaxLength = 16,
                    passwordMinLength = 4;
        private bool _success = false;
        private bool _isSetting = false;

        public event Action<string> OverHover;
        /// <summary>
        /// A public field rather than an event; SendPassword calls it with the entered text and
        /// ignores the returned bool.
        /// </summary>
        public Func<string, bool> CheckPasswordHandler;

        #region ICommand
        private ICommand _mouseEnterCommand;
        private ICommand _mouseLeaveCommand;
        #endregion

        /// <summary> Constructor </summary>
        public PlcIdViewModel(bool isConnected = false)
        {
            this.IsConnected = isConnected;
        }

        #region Custom Property
        /// <summary> 是否接聯線 </summary>
        public bool IsConnected
        {
            get { return this._isConnected; }
            set
            {
                this._isConnected = value;
                NotifyOfPropertyChange(() => this.IsConnected);
            }
        }

        public string Password
        {
            get { return this._password; }
            set
            {
                this._password = value;

                NotifyOfPropertyChange(() => this.Password);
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
        public string PasswordValidation
        {
            // The getter returns the language manager's lookup of the stored text rather than the
            // text itself, and SendPassword compares Password with this value.
            get { return UIFrameworkManager.LanguageManager.GetString(this._passwordValidation); }
            set
            {
                this._passwordValidation = value;

                NotifyOfPropertyChange(() => this.PasswordValidation);
            }
        }

        public bool Success
        {
            get { return this._success; }
            set
            {
                this._success = value;
                NotifyOfPropertyChange(() => this.Success);
                // Raises Status with the new value on every assignment, even when it did not
                // change.
                OnStatusChanged(Success);
            }
        }

        /// <summary> 欄位錯誤訊息 自STATUS屬性做轉換 </summary>
        public string StatusMessage
        {
            get
            {
                // The backing field holds a key; each read translates it again, so the text
                // follows the current language.
                return Lang.GetString(_statusMessage);
            }
            protected set
            {
                this._statusMessage = value;
                NotifyOfPropertyChange(() => this.StatusMessage);
                // Listeners receive the translated text, not the key.
                OnStatusChanged(StatusMessage);
            }
        }

        public bool IsSetting
        {
            get { return this._isSetting; }
            set
            {
                this._isSetting = value;
                NotifyOfPropertyChange(() => this.IsSetting);
            }
        }

        #endregion Custom Property

        #region View to VM
        public event Action<string> StatusChanged;
        public event Action<bool> Status;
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
        protected void OnStatusChanged(bool success)
        {
            if (Status != null)
                Status(success);
        }

        #endregion


        /// <summary>
        /// The length bounds here are the literals 4 and 16, independent of PasswordMinLength and
        /// PasswordMaxLength. A failed length check sets Success to false, which raises
        /// Status(false).
        /// </summary>
        public void SendPassword()
        {
            //Check Password format
            if (Password.Length < 4 || Password.Length > 16)
            {
                StatusMessage = "SEC_WrongIDPwdFormat";
                Success = false;
                return;
            }

            // When an ID is already set, the entry goes to the handler without confirmation;
            // confirmation applies only when setting a new one.
            if (IsSetting)
            {
                CheckPasswordHandler(Password);
                return;
            }

            // Culture-sensitive comparison; 0 means the two entries match.
            if (Password.CompareTo(PasswordValidation) == 0)
            {
                if (CheckPasswordHandler != null)
                {                    
                        CheckPasswordHandler(Password);
                    
                }
            }
            else
            {
                StatusMessage = "SEC_VerificationIDPwdErr";
                Success = false;
            }
        }

        public void UpdateConnectStatus(bool isConnected)
        {
            // Only a disconnect changes the status; connecting keeps the current message.
            IsConnected = isConnected;
            if (isConnected == false)
            {
                StatusMessage = "SEC_ID_Disconnect";
            }
        }

        /// <summary>
        /// The owner's report after a check. IsSetting is written last, so the branch compares the
        /// incoming isSetting with the previous state. True twice without refresh means the entered
        /// password was rejected: SEC_ID_ErrPwd with Success false. A refresh only shows
        /// SEC_ID_IsSet and leaves Success alone. False then true means an ID was just set, with
        /// Success true. False gives SEC_ID_NotSet with Success true.
        /// </summary>
        public void SetData(bool isSetting,bool isRefresh = false)
        {
            InvokeHelper.Invoke(delegate(object obj)
            {
                this.Password = string.Empty;
                this.PasswordValidation = string.Empty;
                if (isSetting)
                {
                    if (this.IsSetting == isSetting)
                    {
                        if(isRefresh == false)
                        {
                            this.StatusMessage = "SEC_ID_ErrPwd";
                            this.Success = false;
                        }
                        else
                        {
                            this.StatusMessage = "SEC_ID_IsSet";
                        }
                    }
                    else
                    {
                        this.StatusMessage = "SEC_ID_IsSet";
                        this.Success = true;
                    }
                }
                else
                {
                    this.StatusMessage = "SEC_ID_NotSet";
                    this.Success = true;
                }

                // Written after the branch on purpose; assigning it first would make the "already
                // setting" case match on every call with isSetting true.
                this.IsSetting = isSetting;
            }, null, false);
            
        }
        public ICommand MouseEnterCommand
        {
            // Created on first read and cached, so the view gets the same command instance each
            // time.
            get { return _mouseEnterCommand ?? (_mouseEnterCommand = DelegateCommandFactory.Create(ShowDescription)); }
        }
        public void ShowDescription()
        {
            OnOverHover(UIFrameworkManager.LanguageManager.GetString("SEC_PlcIdDescription"));
        }

        public ICommand MouseLeaveCommand
        {
            // Cached the same way; leaving restores the default description.
            get { return _mouseLeaveCommand ?? (_mouseLeaveCommand = DelegateCommandFactory.Create(CancelDescription)); }
        }
        public void CancelDescription()
        {
            OnOverHover(UIFrameworkManager.LanguageManager.GetString("SEC_DefaultDescription"));
        }


        #region IDisposable Support
        /// <summary>
        /// Dispose(bool) only records the first call here; Dispose() and the finalizer both route
        /// to it.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        ~PlcIdViewModel()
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
