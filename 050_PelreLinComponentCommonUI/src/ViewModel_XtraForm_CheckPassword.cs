using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Common.UI
{
    /// <summary>
    /// Asks for the password of locked data (e.g. a cam file being imported).
    /// </summary>
    public class ViewModel_XtraForm_CheckPassword : ViewModelBase
    {
        private readonly CSecurityManager _SecurityManager;
        private string _UserPassword = string.Empty;

        public ViewModel_XtraForm_CheckPassword(CSecurityManager securityManager)
        {
            _SecurityManager = securityManager;
        }

        public string UserPassword
        {
            get { return _UserPassword; }
            set
            {
                _UserPassword = value ?? string.Empty;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Throws when the typed password is not the data's password.
        /// </summary>
        public bool IsPasswordValid()
        {
            if (_SecurityManager.Password != UserPassword)
                throw new Exception(ResourceGeneral.PasswordIsIncorrect);
            return true;
        }
    }
}
