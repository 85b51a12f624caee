/*
 * Hosts the security document as a left-docked tab control whose tabs come from the constructor's
 * four flags, in the order password, ID, subroutine password and program upload disable. It
 * listens for hover messages from the password and ID tabs' inner view models and shows the latest
 * one in Description. On a language change it re-reads tab titles and status texts so they appear
 * in the new language. UpdateConnectStatus forwards connection state to the PLC boxes, and
 * SecurityType switches PageViewModel between the password and ID pages. Dispose detaches the
 * language and hover handlers before releasing the password and ID tabs.
 */
using System;
using System.Text;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class MainSecurityViewModel : Programming.UI.Utility.Layout.DeviceDocumentPanelViewModel, UIFramework.Commands.ICommandRerouter, IDisposable
    {
        #region Property 
        /// <summary>
        /// The handler added to this shared language manager's event keeps a reference to this view
        /// model until Dispose(true) removes it.
        /// </summary>
        readonly ILanguageManager Lang = UIFrameworkManager.LanguageManager;

        private DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// The callback runs after the value is stored: Password selects the password page, and
        /// every other value selects the ID page.
        /// </summary>
        public ESecurityType SecurityType
        {
            get { return GetProperty(() => (SecurityType)); }
            set
            {
                SetProperty(() => SecurityType, value, () =>
                {
                    if (SecurityType == ESecurityType.Password)
                    {
                        this.PageViewModel = this.PasswordSecurityViewModel;
                        return;
                    }
                    
                    this.PageViewModel = this.IdSecurityViewModel;
                });
                

            }
        }

        public PasswordSecurityViewModel PasswordSecurityViewModel
        {
            get { return GetProperty(() => this.PasswordSecurityViewModel); }
            set
            {
                SetProperty(() => this.PasswordSecurityViewModel, value);
            }
        }

        public IdSecurityViewModel IdSecurityViewModel
        {
            get { return GetProperty(() => this.IdSecurityViewModel); }
            set
            {
                SetProperty(() => this.IdSecurityViewModel, value);
            }
        }

        public SubroutinePasswordSecurityViewModel SubroutinePasswordSecurityViewModel
        {
            get { return GetProperty(() => this.SubroutinePasswordSecurityViewModel); }
            set
            {
                SetProperty(() => this.SubroutinePasswordSecurityViewModel, value);
            }
        }
        
        public ProgramUploadDisableViewModel ProgramUploadDisableViewModel
        {
            get { return GetProperty(() => this.ProgramUploadDisableViewModel); }
            set
            {
                SetProperty(() => this.ProgramUploadDisableViewModel, value);
            }
        }

        public object PageViewModel
        {
            get { return GetProperty(() => PageViewModel); }
            set { SetProperty(() => PageViewModel, value); }
        }

        public string Description
        {
            get { return GetProperty(() => Description); }
            set
            {
                SetProperty(() => Description, value);
            }
        }

        public object TabViewModel
        {
            get { return GetProperty(() => TabViewModel); }
            set { SetProperty(() => TabViewModel, value); }
        }

        #endregion



        /// <summary>
        /// Any flag left false leaves the matching tab property null, and the null checks
        /// throughout this class rely on that. pwdMaxLimitCount reaches the PLC password boxes
        /// through PasswordSecurityViewModel, where it becomes their MaxLimitCount.
        /// </summary>
        public MainSecurityViewModel(bool isEnablePassword, bool isEnableID, bool isEnableSubroutinePassword, bool isEnableProgramUploadDisable, int pwdMaxLimitCount = 0)
        {
            //初始化 Tab 控件
            var tabVM = new UIFramework.Modules.TabView.TabViewModel();
            tabVM.TabStripPlacement = System.Windows.Controls.Dock.Left;
            //Tab首項为密碼頁面
            this.PageViewModel = this.PasswordSecurityViewModel;
            SecurityType = ESecurityType.Password;
            if (isEnablePassword)
            {
                this.PasswordSecurityViewModel = new PasswordSecurityViewModel(pwdMaxLimitCount);
                this.PasswordSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_Pwd");
                tabVM.AddTabItem(this.PasswordSecurityViewModel);
            }
            if (isEnableID)
            {
                this.IdSecurityViewModel = new IdSecurityViewModel();
                this.IdSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_Id");
                tabVM.AddTabItem(this.IdSecurityViewModel);
            }
            if (isEnableSubroutinePassword)
            {
                this.SubroutinePasswordSecurityViewModel = new SubroutinePasswordSecurityViewModel();
                this.SubroutinePasswordSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_SUBROUTINE_PASSWORD");
                tabVM.AddTabItem(this.SubroutinePasswordSecurityViewModel);
            }
            if (isEnableProgramUploadDisable)
            {
                this.ProgramUploadDisableViewModel = new ProgramUploadDisableViewModel();
                // Unlike the other tab titles, this one is fixed text rather than a language key,
                // so Lang_LanguageChanged leaves it unchanged.
                this.ProgramUploadDisableViewModel.DisplayName = "Program Upload Disable";
                tabVM.AddTabItem(this.ProgramUploadDisableViewModel);
            }
            // Must run after the tabs are built, since it hooks only the children that exist at
            // this point.
            SubscribeHover();
            this.TabViewModel = tabVM;

            Lang.LanguageChanged += Lang_LanguageChanged;
        }

        /// <summary>
        /// Re-applies each existing tab's title from its language key. Raising a StatusMessage
        /// change makes each box re-read its stored key, which its getter translates into the new
        /// language.
        /// </summary>
        private void Lang_LanguageChanged(object sender, EventArgs e)
        {
            if (this.PasswordSecurityViewModel != null)
            {
                this.PasswordSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_Pwd");
                this.PasswordSecurityViewModel.PlcPasswordVM.NotifyOfPropertyChange("StatusMessage");
                this.PasswordSecurityViewModel.PlcProgramPasswordVM.NotifyOfPropertyChange("StatusMessage");
                this.PasswordSecurityViewModel.PlcProgramPasswordVM.OnOverHover(false);
            }

            if (this.IdSecurityViewModel != null)
            {
                this.IdSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_Id");
                this.IdSecurityViewModel.PlcIdVM.NotifyOfPropertyChange("StatusMessage");
                this.IdSecurityViewModel.ProgramIdVM.NotifyOfPropertyChange("StatusMessage");
                this.IdSecurityViewModel.ProgramIdVM.OnOverHover(false);

            }

            if (this.SubroutinePasswordSecurityViewModel != null)
            {
                this.SubroutinePasswordSecurityViewModel.DisplayName = UIFrameworkManager.LanguageManager.GetString("SEC_SUBROUTINE_PASSWORD");
                this.SubroutinePasswordSecurityViewModel.SubroutinePasswordVM.GroupBoxTitle = UIFrameworkManager.LanguageManager.GetString("SEC_SUBROUTINE_PASSWORD");
                this.SubroutinePasswordSecurityViewModel?.SubroutinePasswordVM.NotifyOfPropertyChange("StatusMessage");
                this.SubroutinePasswordSecurityViewModel?.SubroutinePasswordVM.OnOverHover(false);
            }
        }

        /// <summary>
        /// Only the inner boxes of the password and ID tabs are hooked; the subroutine and upload
        /// tabs send no hover text to this Description.
        /// </summary>
        private void SubscribeHover()
        {
            if (this.PasswordSecurityViewModel != null)
            {
                this.PasswordSecurityViewModel.PlcPasswordVM.OverHover += UpdateDescription;
                this.PasswordSecurityViewModel.PlcProgramPasswordVM.OverHover += UpdateDescription;
            }

            if (this.IdSecurityViewModel != null)
            {
                this.IdSecurityViewModel.ProgramIdVM.OverHover += UpdateDescription;
                this.IdSecurityViewModel.PlcIdVM.OverHover += UpdateDescription;
            }
        }

        /// <summary>
        /// Removes exactly the handlers SubscribeHover added. It reaches the children through the
        /// tab properties, so it has to run before Dispose sets them to null.
        /// </summary>
        private void UnSubscribeHover()
        {
            if (this.PasswordSecurityViewModel != null)
            {
                this.PasswordSecurityViewModel.PlcPasswordVM.OverHover -= UpdateDescription;
                this.PasswordSecurityViewModel.PlcProgramPasswordVM.OverHover -= UpdateDescription;
            }

            if (this.IdSecurityViewModel != null)
            {
                this.IdSecurityViewModel.ProgramIdVM.OverHover -= UpdateDescription;
                this.IdSecurityViewModel.PlcIdVM.OverHover -= UpdateDescription;
            }
        }

        public event EventHandler RefreshHandler;
        public void OnRefresh()
        {
            RefreshHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing unless both the password tab and the ID tab exist. When they do, only the
        /// PLC password and PLC ID boxes are updated, and a false value makes the PLC password box
        /// show SEC_Disconnect.
        /// </summary>
        public void UpdateConnectStatus(bool isConnected)
        {
            if (this.PasswordSecurityViewModel != null && this.IdSecurityViewModel != null)
            {
                this.PasswordSecurityViewModel?.PlcPasswordVM.UpdateConnectStatus(isConnected);
                this.IdSecurityViewModel?.PlcIdVM.UpdateConnectStatus(isConnected);
            }
        }

        #region vspd Event

        private System.Windows.Input.ICommand _refreshCommand;
        /// <summary>
        /// Created on first read and reused afterwards; executing it raises RefreshHandler through
        /// OnRefresh.
        /// </summary>
        public System.Windows.Input.ICommand Refresh
        {
            get
            {
                if (_refreshCommand == null)
                    _refreshCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(OnRefresh, true);

                return _refreshCommand;
            }
        }

        #endregion


        #region ICommandRerouter


        /// <summary>
        /// Returns null for every command, so this view model supplies no handler for rerouted
        /// commands.
        /// </summary>
        UIFramework.Commands.ICommandHandler UIFramework.Commands.ICommandRerouter.GetCommandHandler(UIFramework.Commands.CommandViewModel command)
        {
            return null;
        }
        #endregion ICommandRerouter

        private void UpdateDescription(string msg)
        {
            Description = msg;
        }
        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Repeated calls are ignored through disposedValue. The language and hover handlers are
        /// detached only when disposing is true, and this happens before the password and ID tabs
        /// are disposed and cleared.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Lang.LanguageChanged -= Lang_LanguageChanged;
                    UnSubscribeHover();
                }
                this.PasswordSecurityViewModel?.Dispose();
                this.IdSecurityViewModel?.Dispose();
                this.PasswordSecurityViewModel = null;
                this.IdSecurityViewModel = null;

                deviceInfoObject = null;

                disposedValue = true;
            }
        }
        ~MainSecurityViewModel()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Declared with new, so it hides the base class Dispose: a call made through a base-typed
        /// reference runs the base method instead of this one.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
        }
    }
}
