using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// The password entry of a component's data (e.g. a new cam): the password typed twice, shown
    /// only where the series supports a password.
    /// </summary>
    public class ViewModel_XtraUserControl_PasswordSetting : ViewModelBase
    {
        private string _UserPassword = string.Empty;
        private string _UserPasswordConfirm = string.Empty;

        public ViewModel_XtraUserControl_PasswordSetting(CSecurityManager securityManager, bool isSupportSecurity)
        {
            SecurityManager = securityManager;
            IsSecurityEnable = isSupportSecurity;
        }

        public CSecurityManager SecurityManager { get; }

        public bool IsSecurityEnable { get; }

        public bool IsPasswordConfirmVisible { get; } = true;

        public string UserPassword
        {
            get { return _UserPassword; }
            set
            {
                _UserPassword = value ?? string.Empty;
                OnPropertyChanged();
            }
        }

        public string UserPasswordConfirm
        {
            get { return _UserPasswordConfirm; }
            set
            {
                _UserPasswordConfirm = value ?? string.Empty;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Throws when the two entries differ.
        /// </summary>
        public bool IsPasswordValid()
        {
            if (IsSecurityEnable && UserPassword != UserPasswordConfirm)
                throw new Exception(ResourceGeneral.PasswordsDoNotMatch);
            return true;
        }
    }
}
